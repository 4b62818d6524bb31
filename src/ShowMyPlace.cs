/*
 * Highlights every snap zone tagged "zone" plus this object's tag while the linked interactable is
 * grabbed. Start collects those zones and turns their permanent highlight off. Update turns it on
 * when a grab begins and off when it ends, and grabbedBefore makes each change happen once.
 */
using System.Collections.Generic;
using UnityEngine;
using VRTK;

public class ShowMyPlace : MonoBehaviour
{
    public VRTK_InteractableObject objectLinked;
    private List<VRTK_SnapDropZone> ListZones;
    private bool grabbedBefore;
    // Use this for initialization
    void Start()
    {
        if (objectLinked == null)
        {
            objectLinked = GetComponent<VRTK_InteractableObject>();
        }

        ListZones = new List<VRTK_SnapDropZone>();
        // FindGameObjectsWithTag throws if the combined tag is not defined in the project.
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("zone" + tag))
        {
            VRTK_SnapDropZone snap = obj.GetComponent<VRTK_SnapDropZone>();
            if (snap != null)
            {
                ListZones.Add(snap);
                snap.highlightAlwaysActive = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (objectLinked != null && objectLinked.IsGrabbed() && !grabbedBefore)
        {
            grabbedBefore = true;
            foreach (VRTK_SnapDropZone snap in ListZones)
            {
                snap.highlightAlwaysActive = true;
            }
        }
        else if (objectLinked != null && !objectLinked.IsGrabbed() && grabbedBefore)
        {
            grabbedBefore = false;
            foreach (VRTK_SnapDropZone snap in ListZones)
            {
                snap.highlightAlwaysActive = false;
            }
        }

    }
}
