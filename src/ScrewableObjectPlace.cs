/*
 * Watches its snap zone and calls Placed on the snapped ScrewableObject when one arrives, and
 * Placed(null) when the zone empties. Move rotates the zone about its local z by the negative
 * angle and shifts it along local z by the travel.
 */
using UnityEngine;

public class ScrewableObjectPlace : MonoBehaviour
{

    public VRTK.VRTK_SnapDropZone zone;
    private ScrewableObject onPlace;
    // Use this for initialization
    void Start()
    {
        if (zone == null)
        {
            zone = GetComponentInChildren<VRTK.VRTK_SnapDropZone>(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (zone.GetCurrentSnappedObject() != null && onPlace == null)
        {
            // If the snapped object has no ScrewableObject, onPlace stays null and the lookup
            // repeats every frame.
            onPlace = zone.GetCurrentSnappedObject().GetComponent<ScrewableObject>();
            if (onPlace != null)
            {
                onPlace.Placed(this);
            }
        }
        else if (zone.GetCurrentSnappedObject() == null && onPlace != null)
        {
            onPlace.Placed(null);
            onPlace = null;
        }
    }

    public void Move(float angle, float deplacement)
    {
        zone.transform.Rotate(0, 0, -angle);
        zone.transform.Translate(0, 0, deplacement);

    }
}
