/*
 * A wrench tool with the same grab-script switch as the screwdriver, but turning only counts one
 * way. A decrease of the rotate script's angle lowers the upper limit and returns no travel, while
 * an increase is returned negated.
 */
using UnityEngine;
using VRTK.GrabAttachMechanics;

public class ScrewableWrench : ScrewableObjectTool
{
    //two scripts
    public VRTK_BaseGrabAttach grabattach;
    public VRTK_RotateTransformGrabAttach grabattachrotate;

    protected float angle;
    protected float angleMin;
    protected float angleMax;


    // Use this for initialization
    void Start()
    {
        if (grabattach == null)
        {
            grabattach = GetComponent<VRTK_ChildOfControllerGrabAttach>();
        }
        if (grabattachrotate == null)
        {
            grabattachrotate = GetComponent<VRTK_RotateTransformGrabAttach>();
        }

    }
    public override float GetAngle()
    {
        // Example: stored 10 and current 4 give -6, so angleMax drops by 6 and 0 is returned;
        // stored 10 and current 15 return -5.
        float result = grabattachrotate.GetAngle() - angle;
        angle = grabattachrotate.GetAngle();
        if (result < 0)
        {
            angleMax += result;
            grabattachrotate.angleLimits = new VRTK.Limits2D(angleMin, angleMax);
            result = 0;
        }
        return -result;
    }
    protected virtual void chooseScript()
    {
        if (inUse)
        {
            GetComponent<VRTK.VRTK_InteractableObject>().grabAttachMechanicScript = grabattachrotate;
        }
        else
        {
            GetComponent<VRTK.VRTK_InteractableObject>().grabAttachMechanicScript = grabattach;
        }
    }

    public override void SetInUse(bool inUse)
    {
        this.inUse = inUse;
        angle = grabattachrotate.GetAngle();
        chooseScript();
    }

    public override void SetLimitsAngles(float angleMin, float angleMax)
    {
        angleMin += grabattachrotate.GetAngle();
        angleMax += grabattachrotate.GetAngle();
        this.angleMin = angleMin;
        // The upper limit mirrors the absolute lower limit, making the range symmetric; e.g.
        // relative -2880 at current 100 gives -2780 to 2780.
        this.angleMax = -angleMin;
        grabattachrotate.angleLimits = new VRTK.Limits2D(this.angleMin, this.angleMax);
    }
    public override bool IsUnScrewed()
    {
        // True while the limits are still symmetric, as right after SetLimitsAngles; false once a
        // decrease has lowered angleMax.
        return angleMin == -angleMax;
    }

    public override void Move(float deplacement)
    {
        // Moves the tool with the travel along its local z.
        linkedObject.transform.Translate(0, 0, deplacement);
    }


}
