/*
 * A pin that deactivates itself and its linked sphere when it enters the pit trigger, then raises
 * the static OnQuilleGone event that ManagePoints counts; the cleaner calls Active(true) to bring
 * it back.
 */
using UnityEngine;

public class BowlingQuille : MonoBehaviour
{
    public delegate void QuilleGoneAction();
    public static event QuilleGoneAction OnQuilleGone;

    public GameObject Fosse;
    public GameObject Sphere;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == Fosse)
        {
            Active(false);
            if (OnQuilleGone != null)
            {
                OnQuilleGone();
            }
        }

    }

    public void Active(bool act)
    {
        gameObject.SetActive(act);
        Sphere.SetActive(act);
    }
}
