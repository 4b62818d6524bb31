/*
 * Subscribes to the VRTK interactable's use event on enable and unsubscribes on disable; each use
 * calls Shoot on the linked flaregun. If no interactable is set in the inspector, the one on the
 * same GameObject is used.
 */
using UnityEngine;
using VRTK;

public class FlareGunShoot : MonoBehaviour
{
    public VRTK_InteractableObject linkedObject;
    public flaregun Flaregun;


    protected virtual void OnEnable()
    {
        linkedObject = (linkedObject == null ? GetComponent<VRTK_InteractableObject>() : linkedObject);
        if (linkedObject != null)
        {
            linkedObject.InteractableObjectUsed += new InteractableObjectEventHandler(InteractableObjectUsed);
        }
    }

    protected virtual void OnDisable()
    {
        if (linkedObject != null)
        {
            // A new delegate instance can be removed because delegate equality compares target and
            // method.
            linkedObject.InteractableObjectUsed -= new InteractableObjectEventHandler(InteractableObjectUsed);
        }
    }

    protected virtual void InteractableObjectUsed(object sender, InteractableObjectEventArgs e)
    {
        FireProjectile();
    }

    protected virtual void FireProjectile()
    {
        Flaregun.Shoot();
    }
}
