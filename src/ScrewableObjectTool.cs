/*
 * Base for screwing tools. Subclasses supply the angle reading, the limits, the movement and the
 * unscrewed test. The base wires the VRTK use event so that each use toggles inUse through the
 * subclass's SetInUse, and ScrewableObject reads GetInUse to decide whether to apply rotation.
 */
using UnityEngine;
using VRTK;

public abstract class ScrewableObjectTool : MonoBehaviour
{

    public VRTK_InteractableObject linkedObject;
    /// <summary>
    /// Written only through SetInUse in subclasses; the use toggle and GetInUse read it.
    /// </summary>
    protected bool inUse = false;

    public abstract void Move(float deplacement);
    public abstract bool IsUnScrewed();

    public abstract void SetInUse(bool inUse);


    public abstract void SetLimitsAngles(float angleMin, float angleMax);

    public abstract float GetAngle();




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
            linkedObject.InteractableObjectUsed -= new InteractableObjectEventHandler(InteractableObjectUsed);
        }
    }
    protected virtual void InteractableObjectUsed(object sender, InteractableObjectEventArgs e)
    {
        SetInUse(!inUse);
    }

    public bool GetInUse()
    {
        return inUse;
    }
}
