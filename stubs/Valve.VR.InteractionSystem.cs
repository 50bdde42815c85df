// Stand-in for the SteamVR interaction system (Valve.VR.InteractionSystem): the hand that hovers
// over, grabs, holds and lets go of objects and tells them so by message, the player rig, and the
// velocity estimator. A host sets the controller's inputs: the grip, and the tracked velocities.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public enum GrabTypes
    {
        None,
        Grip,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EnumFlags : Attribute
    {
    }

    /// <summary>
    /// Marks an object that a hand can hover over and grab.
    /// </summary>
    public class Interactable : MonoBehaviour
    {
        public Transform handFollowTransform;
    }

    /// <summary>
    /// The player's rig; the latest one to wake is the instance.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static Player instance { get; private set; }

        public Transform trackingOriginTransform;

        private void Awake()
        {
            instance = this;
            if (trackingOriginTransform == null)
            {
                trackingOriginTransform = transform;
            }
        }
    }

    /// <summary>
    /// Helpers of the interaction system.
    /// </summary>
    public static class Util
    {
        public static float RemapNumberClamped(float num, float low1, float high1, float low2, float high2)
        {
            float t = Mathf.Clamp01((num - low1) / (high1 - low1));
            return low2 + (high2 - low2) * t;
        }
    }

    /// <summary>
    /// Estimates how fast its object moved and turned between Begin and Finish.
    /// </summary>
    public class VelocityEstimator : MonoBehaviour
    {
        private float beginTime, finishTime;
        private Vector3 beginPosition, finishPosition;
        private Quaternion beginRotation, finishRotation;

        public void BeginEstimatingVelocity()
        {
            beginTime = Time.time;
            beginPosition = transform.position;
            beginRotation = transform.rotation;
        }

        public void FinishEstimatingVelocity()
        {
            finishTime = Time.time;
            finishPosition = transform.position;
            finishRotation = transform.rotation;
        }

        public Vector3 GetVelocityEstimate()
        {
            float seconds = finishTime - beginTime;
            return seconds > 0 ? (finishPosition - beginPosition) / seconds : Vector3.zero;
        }

        public Vector3 GetAngularVelocityEstimate()
        {
            float seconds = finishTime - beginTime;
            float degrees;
            Vector3 axis;
            (finishRotation * Quaternion.Inverse(beginRotation)).ToAngleAxis(out degrees, out axis);
            return seconds > 0 ? axis * (degrees * Mathf.Deg2Rad / seconds) : Vector3.zero;
        }
    }

    /// <summary>
    /// A tracked controller. Each Update it sends HandAttachedUpdate to what it holds, or else
    /// HandHoverUpdate to what it hovers over.
    /// </summary>
    public class Hand : MonoBehaviour
    {
        [Flags]
        public enum AttachmentFlags
        {
            SnapOnAttach = 1,
            DetachFromOtherHand = 2,
            ParentToHand = 4,
            TurnOnKinematic = 8,
        }

        // The frames the peak velocities are looked for in.
        private const int PeakFrames = 10;

        public SteamVR_Input_Sources handType;
        public Transform objectAttachmentPoint;

        // The controller's inputs, which the host sets: the grip held, and its tracked motion.
        public bool grip;
        public Vector3 trackedVelocity;
        public Vector3 trackedAngularVelocity;

        private bool gripLastFrame;
        private bool hoverLocked;
        private Interactable hovering;
        private GameObject attached;
        private AttachmentFlags attachedFlags;
        private Transform attachedParent;
        private readonly Queue<Vector3[]> recentMotion = new Queue<Vector3[]>();

        public GameObject currentAttachedObject { get { return attached; } }

        /// <summary>
        /// What the hand is over; a change tells the old object OnHandHoverEnd and the new one
        /// OnHandHoverBegin, unless the hover is locked.
        /// </summary>
        public Interactable hoveringInteractable
        {
            get { return hovering; }
            set
            {
                if (hoverLocked || value == hovering)
                {
                    return;
                }
                if (hovering != null)
                {
                    hovering.gameObject.SendMessage("OnHandHoverEnd", this, SendMessageOptions.DontRequireReceiver);
                }
                hovering = value;
                if (hovering != null)
                {
                    hovering.gameObject.SendMessage("OnHandHoverBegin", this, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void Update()
        {
            recentMotion.Enqueue(new[] { trackedVelocity, trackedAngularVelocity });
            if (recentMotion.Count > PeakFrames)
            {
                recentMotion.Dequeue();
            }
            if (attached != null)
            {
                attached.SendMessage("HandAttachedUpdate", this, SendMessageOptions.DontRequireReceiver);
            }
            else if (hovering != null)
            {
                hovering.gameObject.SendMessage("HandHoverUpdate", this, SendMessageOptions.DontRequireReceiver);
            }
            gripLastFrame = grip;
        }

        public GrabTypes GetBestGrabbingType()
        {
            return grip ? GrabTypes.Grip : GrabTypes.None;
        }

        public GrabTypes GetGrabStarting()
        {
            return grip && !gripLastFrame ? GrabTypes.Grip : GrabTypes.None;
        }

        public bool IsGrabEnding(GameObject attachedObject)
        {
            return attachedObject == attached && !grip;
        }

        public void AttachObject(GameObject objectToAttach, GrabTypes grabbedWithType, AttachmentFlags flags, Transform attachmentOffset = null)
        {
            attached = objectToAttach;
            attachedFlags = flags;
            attachedParent = objectToAttach.transform.parent;
            if ((flags & AttachmentFlags.ParentToHand) != 0)
            {
                objectToAttach.transform.SetParent(transform);
            }
            SetKinematic(objectToAttach, (flags & AttachmentFlags.TurnOnKinematic) != 0);
            objectToAttach.SendMessage("OnAttachedToHand", this, SendMessageOptions.DontRequireReceiver);
        }

        public void DetachObject(GameObject objectToDetach, bool restoreOriginalParent = true)
        {
            if (objectToDetach != attached)
            {
                return;
            }
            attached = null;
            if ((attachedFlags & AttachmentFlags.ParentToHand) != 0)
            {
                objectToDetach.transform.SetParent(restoreOriginalParent ? attachedParent : null);
            }
            SetKinematic(objectToDetach, false);
            objectToDetach.SendMessage("OnDetachedFromHand", this, SendMessageOptions.DontRequireReceiver);
        }

        private static void SetKinematic(GameObject target, bool kinematic)
        {
            Rigidbody body = target.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = kinematic;
            }
        }

        public void HoverLock(Interactable interactable)
        {
            hoverLocked = true;
        }

        public void HoverUnlock(Interactable interactable)
        {
            hoverLocked = false;
        }

        // There is no controller model here to show a hint on.
        public void ShowGrabHint()
        {
        }

        public void HideGrabHint()
        {
        }

        public Vector3 GetTrackedObjectVelocity(float timeOffset = 0)
        {
            return trackedVelocity;
        }

        public Vector3 GetTrackedObjectAngularVelocity(float timeOffset = 0)
        {
            return trackedAngularVelocity;
        }

        /// <summary>
        /// The fastest tracked motion of the last frames.
        /// </summary>
        public void GetEstimatedPeakVelocities(out Vector3 velocity, out Vector3 angularVelocity)
        {
            velocity = recentMotion.Select(m => m[0]).OrderByDescending(v => v.magnitude).FirstOrDefault();
            angularVelocity = recentMotion.Select(m => m[1]).OrderByDescending(v => v.magnitude).FirstOrDefault();
        }
    }
}
