/*
 * A screwdriver tool that switches its grab mechanic between the child-of-controller and
 * rotate-transform scripts as it enters or leaves use, and reports rotation as deltas of the
 * rotate script's angle.
 */
using UnityEngine;
using VRTK.GrabAttachMechanics;

public class ScrewableScrewdriver : ScrewableObjectTool
{
    //two scripts
    public VRTK_BaseGrabAttach grabattach;
    public VRTK_RotateTransformGrabAttach grabattachrotate;

    /// <summary>
    /// The rotate script's last angle reading, used as the baseline for the next delta.
    /// </summary>
    protected float angle;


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
        // Returns the delta and moves the baseline, e.g. stored 30 and current 45 returns 15 and
        // stores 45, so each call consumes the change.
        float result = grabattachrotate.GetAngle() - angle;
        angle = grabattachrotate.GetAngle();
        return result;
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
        // Resetting the baseline measures the first delta after the toggle from this moment.
        angle = grabattachrotate.GetAngle();
        chooseScript();
    }


    public override void SetLimitsAngles(float angleMin, float angleMax)
    {
        // The limits arrive relative to the current rotation; adding the current angle makes them
        // absolute for the rotate script.
        angleMin += grabattachrotate.GetAngle();
        angleMax += grabattachrotate.GetAngle();
        grabattachrotate.angleLimits = new VRTK.Limits2D(angleMin, angleMax);
    }
    public override bool IsUnScrewed()
    {
        // True only when the rotate script's normalized angle is exactly 1.
        return grabattachrotate.GetNormalizedAngle() == 1;
    }

    public override void Move(float deplacement)
    {
        // Moves the tool against the travel along its local z.
        linkedObject.transform.Translate(0, 0, -deplacement);
    }

}
