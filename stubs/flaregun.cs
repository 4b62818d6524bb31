// A working replacement for the flare-gun asset, which can't be had here: Shoot(), the one member that
// FlareGunShoot calls.
using UnityEngine;

public class flaregun : MonoBehaviour
{
    /// <summary>
    /// Launches a flare, tagged "Flare", from the gun along its forward axis.
    /// </summary>
    public void Shoot()
    {
        GameObject flare = new GameObject("Flare");
        flare.tag = "Flare";
        flare.transform.position = transform.position;
        flare.transform.rotation = transform.rotation;
        flare.AddComponent<Rigidbody>().velocity = transform.forward * 20;
    }
}
