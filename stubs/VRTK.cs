// A working replacement for the VRTK toolkit, which can't be had here, written from the scripts in src/ that
// call it: interactable objects, snap drop zones and grab attach mechanics, with only the members they call,
// plus the VR hand's calls that the host makes (Grabbed, Ungrabbed, StartUsing, SetRotation).
using System;
using System.Collections.Generic;
using UnityEngine;
using VRTK.GrabAttachMechanics;

namespace VRTK
{
    public struct Limits2D
    {
        public float minimum;
        public float maximum;

        public Limits2D(float minimum, float maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
        }
    }

    public struct InteractableObjectEventArgs
    {
    }

    public delegate void InteractableObjectEventHandler(object sender, InteractableObjectEventArgs e);

    public class VRTK_InteractableObject : MonoBehaviour
    {
        public bool isGrabbable = true;
        public VRTK_BaseGrabAttach grabAttachMechanicScript;
        private bool grabbed;

        public event InteractableObjectEventHandler InteractableObjectUsed;

        public bool IsGrabbed()
        {
            return grabbed;
        }

        /// <summary>
        /// The hand's grab, refused while the object is not grabbable.
        /// </summary>
        public void Grabbed()
        {
            grabbed = grabbed || isGrabbable;
        }

        public void Ungrabbed()
        {
            grabbed = false;
        }

        /// <summary>
        /// The hand's use button.
        /// </summary>
        public void StartUsing()
        {
            InteractableObjectUsed?.Invoke(this, new InteractableObjectEventArgs());
        }
    }

    /// <summary>
    /// Objects whose collider enters the zone's trigger hover over it; while the zone is empty, one that is not
    /// grabbed snaps: it takes the zone's position and rotation and becomes its child. Grabbing it out makes it
    /// hover again.
    /// </summary>
    public class VRTK_SnapDropZone : MonoBehaviour
    {
        public bool highlightAlwaysActive;
        private readonly List<VRTK_InteractableObject> hovering = new List<VRTK_InteractableObject>();
        private VRTK_InteractableObject snapped;

        void OnTriggerEnter(Collider other)
        {
            VRTK_InteractableObject obj = other.GetComponent<VRTK_InteractableObject>();
            if (obj != null && obj != snapped && !hovering.Contains(obj))
            {
                hovering.Add(obj);
            }
        }

        void OnTriggerExit(Collider other)
        {
            hovering.Remove(other.GetComponent<VRTK_InteractableObject>());
        }

        void Update()
        {
            if (snapped != null && snapped.IsGrabbed())
            {
                snapped.transform.SetParent(null);
                hovering.Add(snapped);
                snapped = null;
            }
            else if (snapped == null)
            {
                snapped = hovering.Find(obj => !obj.IsGrabbed());
                if (snapped != null)
                {
                    hovering.Remove(snapped);
                    snapped.transform.position = transform.position;
                    snapped.transform.rotation = transform.rotation;
                    snapped.transform.SetParent(transform);
                }
            }
        }

        public GameObject GetCurrentSnappedObject()
        {
            return snapped == null ? null : snapped.gameObject;
        }

        public VRTK_InteractableObject GetCurrentSnappedInteractableObject()
        {
            return snapped;
        }

        public List<VRTK_InteractableObject> GetHoveringInteractableObjects()
        {
            return hovering;
        }

        public bool ValidSnappableObjectIsHovering()
        {
            return hovering.Count > 0;
        }
    }
}

namespace VRTK.GrabAttachMechanics
{
    public abstract class VRTK_BaseGrabAttach : MonoBehaviour
    {
    }

    /// <summary>
    /// Plain carrying in the hand.
    /// </summary>
    public class VRTK_ChildOfControllerGrabAttach : VRTK_BaseGrabAttach
    {
    }

    /// <summary>
    /// The grabbed object turns about its own Z axis, within angleLimits, in degrees.
    /// </summary>
    public class VRTK_RotateTransformGrabAttach : VRTK_BaseGrabAttach
    {
        public Limits2D angleLimits;
        private float angle;

        public float GetAngle()
        {
            return angle;
        }

        /// <summary>
        /// 0 at the minimum of angleLimits, 1 at the maximum.
        /// </summary>
        public float GetNormalizedAngle()
        {
            return (angle - angleLimits.minimum) / (angleLimits.maximum - angleLimits.minimum);
        }

        /// <summary>
        /// The hand's turn to an angle, held within angleLimits.
        /// </summary>
        public void SetRotation(float newAngle)
        {
            newAngle = Math.Clamp(newAngle, angleLimits.minimum, angleLimits.maximum);
            transform.Rotate(0, 0, newAngle - angle);
            angle = newAngle;
        }
    }
}
