/*
 * Simulates screwing an object into place. Once a ScrewableObjectPlace reports it through Placed,
 * the object's tool snap zone is enabled, and a tool snapped there gets angle limits from the
 * remaining thread. While the tool is in use, each frame's angle change becomes travel along the
 * thread, which is passed to the place, the tool and the tool zone. The object can be grabbed only
 * while the tool reports it unscrewed.
 */
using UnityEngine;

public class ScrewableObject : MonoBehaviour
{

    //screwable object size
    public float size = 1;
    public float screwThread = 1.25F;//if = 1, 1 tour = 1 mm

    private ScrewableObjectPlace screwableObjectPlace;
    public VRTK.VRTK_SnapDropZone zoneScrewableObjectTool;
    private ScrewableObjectTool tool;

    /// <summary>
    /// Travel per degree after Start's conversions; with the default thread it is 0.00125 / 360.
    /// </summary>
    private float facteur;
    /// <summary>
    /// Travel accumulated over every ScrewTo call, used to set the limits for the next tool.
    /// </summary>
    private float translation;

    // Use this for initialization
    void Start()
    {
        //conversion en mm
        size /= 100;
        screwThread /= 1000;
        facteur = screwThread / 360;

        if (zoneScrewableObjectTool == null)
        {
            // A zone found this way starts inactive until Placed enables it.
            zoneScrewableObjectTool = GetComponentInChildren<VRTK.VRTK_SnapDropZone>(true);
            zoneScrewableObjectTool.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (screwableObjectPlace != null)
        {
            if (zoneScrewableObjectTool.GetCurrentSnappedObject() != null && tool == null)
            {
                tool = zoneScrewableObjectTool.GetCurrentSnappedObject().GetComponent<ScrewableObjectTool>();
                if (tool != null)
                {
                    tool.SetInUse(true);
                }
                // Example: size 1 becomes 0.01, thread 0.00125, translation 0, giving angleMin
                // -2880 and angleMax 0 degrees.
                float angleMin = -(size + translation) * 360 / screwThread;
                float angleMax = -translation * 360 / screwThread;
                if (tool != null)
                {
                    tool.SetLimitsAngles(angleMin, angleMax);
                }
            }
            else if (tool != null && tool.GetInUse())
            {
                // The angle is a delta since the tool's previous reading, so travel accumulates
                // frame by frame.
                float angle = tool.GetAngle();
                ScrewTo(angle);
                this.GetComponent<VRTK.VRTK_InteractableObject>().isGrabbable = tool.IsUnScrewed();
            }
            else if (tool != null && zoneScrewableObjectTool.GetCurrentSnappedObject() == null)
            {
                // Dropping the tool reference once it leaves the zone lets a newly snapped tool be
                // picked up.
                tool = null;
            }
        }
    }

    void ScrewTo(float angle)
    {

        // Example: a 360 degree delta gives 0.00125 of travel with the default thread.
        float deplacement = facteur * angle;
        translation += deplacement;

        screwableObjectPlace.Move(angle, deplacement);
        tool.Move(deplacement);
        zoneScrewableObjectTool.transform.rotation = tool.transform.rotation;
    }

    public void Placed(ScrewableObjectPlace screwableObjectPlace)
    {
        this.screwableObjectPlace = screwableObjectPlace;
        zoneScrewableObjectTool.gameObject.SetActive(this.screwableObjectPlace != null);
        // Removing the object from its place also takes its tool out of use.
        if (this.screwableObjectPlace == null && tool != null)
        {
            tool.SetInUse(false);
            tool = null;
        }
    }
}
