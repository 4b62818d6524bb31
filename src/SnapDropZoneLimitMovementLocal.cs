/*
 * Applies the same clamping as the global variant in this transform's local space. The hovering
 * object's position is converted to local coordinates, clamped per axis and converted back, so the
 * box follows the holder's rotation and scale. Locked axes go to local zero, the holder's origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnapDropZoneLimitMovementLocal : MonoBehaviour
{
    public VRTK.VRTK_SnapDropZone zone;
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
                for (int i = 0; i < objects.Count; i++)
                {
                    VRTK.VRTK_InteractableObject obj = objects[i];
                    // InverseTransformPoint includes scale, so Min and Max are local units; with
                    // scale 2, MaxX 5 reaches 10 world units.
                    Vector3 localPoint = transform.InverseTransformPoint(obj.transform.position);
                    float valueX = 0;
                    float valueY = 0;
                    float valueZ = 0;
                    if (TranslationX)
                    {
                        valueX = localPoint.x;
                        // Example: local x 7 with MaxX 5 becomes 5, which is then mapped back
                        // along the holder's own x axis.
                        if (valueX < MinX)
                        {
                            valueX = MinX;
                        }
                        if (valueX > MaxX)
                        {
                            valueX = MaxX;
                        }
                    }

                    if (TranslationY)
                    {
                        valueY = localPoint.y;
                        if (valueY < MinY)
                        {
                            valueY = MinY;
                        }
                        if (valueY > MaxY)
                        {
                            valueY = MaxY;
                        }
                    }

                    if (TranslationZ)
                    {
                        valueZ = localPoint.z;
                        if (valueZ < MinZ)
                        {
                            valueZ = MinZ;
                        }
                        if (valueZ > MaxZ)
                        {
                            // When MinX exceeds MaxX, the Max check runs last and wins; the same
                            // holds on each axis.
                            valueZ = MaxZ;
                        }
                    }
                    localPoint = new Vector3(valueX, valueY, valueZ);
                    obj.transform.position = transform.TransformPoint(localPoint);
                    obj.transform.rotation = transform.rotation;
                }
            }
        }
    }
}
