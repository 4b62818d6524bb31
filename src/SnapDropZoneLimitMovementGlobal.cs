/*
 * While its snap zone holds nothing, moves every hovering interactable into a box around this
 * transform's world position and gives it this transform's rotation. A free axis keeps the
 * object's coordinate clamped to the Min..Max offsets; a locked axis sets it to this transform's
 * coordinate.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnapDropZoneLimitMovementGlobal : MonoBehaviour
{
    public VRTK.VRTK_SnapDropZone zone;
    /// <summary>
    /// Offsets are in world units added to this position, so rotating or scaling the holder does
    /// not change the box.
    /// </summary>
    public bool TranslationX = true;
    public float MinX = -5;
    public float MaxX = 5;

    public bool TranslationY = true;
    public float MinY = -5;
    public float MaxY = 5;

    public bool TranslationZ = true;
    public float MinZ = -5;
    public float MaxZ = 5;

    // Update is called once per frame
    void Update()
    {
        if (zone != null)
        {
            if (zone.GetCurrentSnappedInteractableObject() == null)
            {
                List<VRTK.VRTK_InteractableObject> objects = zone.GetHoveringInteractableObjects();
                // The null test covers a zone that returns no list.
                for (int i = 0; objects != null && i < objects.Count; i++)
                {
                    VRTK.VRTK_InteractableObject obj = objects[i];
                    // Locked axes keep the holder's coordinate, so turning an axis off fixes the
                    // object there.
                    float valueX = transform.position.x;
                    float valueY = transform.position.y;
                    float valueZ = transform.position.z;
                    if (TranslationX)
                    {
                        valueX = obj.transform.position.x;
                        // Example on x: holder at 2, MinX -5 and MaxX 5, so an object at 9 becomes
                        // 7 and one at -4 becomes -3.
                        if (valueX < transform.position.x + MinX)
                        {
                            valueX = transform.position.x + MinX;
                        }
                        // If Min exceeds Max, this check runs last and Max wins.
                        if (valueX > transform.position.x + MaxX)
                        {
                            valueX = transform.position.x + MaxX;
                        }
                    }

                    if (TranslationY)
                    {
                        valueY = obj.transform.position.y;
                        if (valueY < transform.position.y + MinY)
                        {
                            valueY = transform.position.y + MinY;
                        }
                        if (valueY > transform.position.y + MaxY)
                        {
                            valueY = transform.position.y + MaxY;
                        }
                    }

                    if (TranslationZ)
                    {
                        valueZ = obj.transform.position.z;
                        if (valueZ < transform.position.z + MinZ)
                        {
                            valueZ = transform.position.z + MinZ;
                        }
                        if (valueZ > transform.position.z + MaxZ)
                        {
                            valueZ = transform.position.z + MaxZ;
                        }
                    }
                    obj.transform.position = new Vector3(valueX, valueY, valueZ);
                    // The rotation is replaced every frame, not limited.
                    obj.transform.rotation = transform.rotation;
                }
            }
        }
    }
}
