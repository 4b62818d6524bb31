/*
 * Keeps a ball in play. When it falls below the terrain base or enters the pit trigger, it is
 * stopped and moved to the spawn point, and its next collision pushes it with a fixed force.
 * Entering the pit also raises the static thrown event that the cleaner listens to.
 */
using UnityEngine;

public class BowlingBoule : MonoBehaviour
{

    public GameObject Fosse;
    public Transform TerrainBase;
    public Transform SpawnPoint;

    public Vector3 forceAtSpawnPoint;
    /// <summary>
    /// True once the respawn push has been applied; ReplaceBoule clears it so that only the first
    /// collision after a respawn applies the force.
    /// </summary>
    private bool replaced = true;

    public delegate void BowlingBouleThrownAction();

    public static event BowlingBouleThrownAction BowlingBouleThrown;

    private Rigidbody rb;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Falling under the terrain base respawns the ball without raising the thrown event.
        if (transform.position.y < TerrainBase.position.y)
        {
            ReplaceBoule();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == Fosse)
        {
            if (BowlingBouleThrown != null)
            {
                BowlingBouleThrown();
            }
            ReplaceBoule();
        }

    }

    void ReplaceBoule()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.position = SpawnPoint.position;
        replaced = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!replaced)
        {
            rb.velocity = Vector3.zero;
            rb.AddForce(forceAtSpawnPoint);
            replaced = true;
        }
    }
}
