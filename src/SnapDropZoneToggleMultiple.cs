/*
 * Makes a group of snap zones exclusive. When a valid object hovers over one zone, all the others
 * are deactivated. Once that zone has neither a valid hovering object nor a snapped one, all zones
 * are reactivated, and inZone stops the scan while a zone is chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnapDropZoneToggleMultiple : MonoBehaviour
{

    public List<VRTK.VRTK_SnapDropZone> toggleZones;
    private bool inZone;
    private VRTK.VRTK_SnapDropZone zone;


    // Update is called once per frame
    void Update()
    {
        // Exit is tested before the scan, so on the frame the zones come back another zone can be
        // chosen at once.
        if (inZone && zone != null && !zone.ValidSnappableObjectIsHovering() && zone.GetCurrentSnappedInteractableObject() == null)
        {
            ObjectExitZone();
        }

        for (int i = 0; i < toggleZones.Count && !inZone; i++)
        {
            if (toggleZones[i].ValidSnappableObjectIsHovering())
            {
                zone = toggleZones[i];
                ObjectEnterZone(toggleZones[i]);
            }

        }
    }

    public void ObjectEnterZone(VRTK.VRTK_SnapDropZone zone)
    {
        // The parameter shadows the field; Update sets the field first.
        inZone = true;
        for (int i = 0; i < toggleZones.Count; i++)
        {
            toggleZones[i].gameObject.SetActive(false);
        }

        zone.gameObject.SetActive(true);
    }

    public void ObjectExitZone()
    {
        inZone = false;
        for (int i = 0; i < toggleZones.Count; i++)
        {
            toggleZones[i].gameObject.SetActive(true);
        }
    }

    public VRTK.VRTK_SnapDropZone isInZone()
    {
        // Returns the last chosen zone, even after exit, because the field is never cleared.
        return zone;
    }
}
