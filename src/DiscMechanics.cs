using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;
using Valve.VR;
using UnityEngine.Events;

/// <summary>
/// Throwable behaviour for the SteamVR interaction system, extended to hand the release spin to
/// FlightMechanics and to count throws.
/// </summary>
[RequireComponent(typeof(Interactable))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(VelocityEstimator))]
public class DiscMechanics : MonoBehaviour
{
    [HideInInspector]
    public Interactable interactable;

    [Tooltip("The local point which acts as a positional and rotational offset to use while held")]
    public Transform attachmentOffset;

    [EnumFlags]
    [Tooltip("The flags used to attach this object to the hand.")]
    public Hand.AttachmentFlags attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.TurnOnKinematic;

    [Tooltip("When detaching the object, should it return to its original parent?")]
    public bool restoreOriginalParent = false;

    [Tooltip("How fast must this object be moving to attach due to a trigger hold instead of a trigger press? (-1 to disable)")]
    public float catchingSpeedThreshold = -1;

    public enum ReleaseStyle
    {
        NoChange,
        GetFromHand,
        ShortEstimation,
        AdvancedEstimation,
    }
    public ReleaseStyle releaseVelocityStyle = ReleaseStyle.GetFromHand;

    [Tooltip("The time offset used when releasing the object with the RawFromHand option")]
    public float releaseVelocityTimeOffset = -0.011f;

    public float scaleReleaseVelocity = 1.1f;

    protected int currentPlayer = 1;

    protected VelocityEstimator velocityEstimator;
    protected bool attached = false;
    protected float attachTime;
    protected Vector3 attachPosition;
    protected Quaternion attachRotation;
    protected Transform attachEaseInTransform;

    public UnityEvent onPickUp;
    public UnityEvent onDetachFromHand;

    public bool attachEaseIn = false;
    public AnimationCurve snapAttachEaseInCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
    public float snapAttachEaseInTime = 0.15f;
    public bool snapAttachEaseInCompleted = false;

    protected RigidbodyInterpolation hadInterpolation = RigidbodyInterpolation.None;

    protected Rigidbody rigidbody;

    private int number;
    private Vector3 releasePosition;
    private FlightMechanics flight;
    TrailRenderer trail;
    int throws;

    protected virtual void Awake()
    {
        velocityEstimator = GetComponent<VelocityEstimator>();
        interactable = GetComponent<Interactable>();
        trail = GetComponent<TrailRenderer>();
        flight = GetComponent<FlightMechanics>();
        releasePosition = Vector3.zero;

        //We can't snap to the ease in while also waiting for the trigger down.
        if (attachEaseIn == true)
        {
            // Ease-in moves the disc into the hand over time, so an instant snap would conflict
            // with it.
            attachmentFlags &= ~Hand.AttachmentFlags.SnapOnAttach;
        }

        rigidbody = GetComponent<Rigidbody>();
        // Raises Unity's angular speed cap so fast spins are not clipped.
        rigidbody.maxAngularVelocity = 50;

        if (attachmentOffset != null)
        {
            interactable.handFollowTransform = attachmentOffset;
        }
    }

    // We want to turn off the trail renderer when it collides with a terrain
    // by for example hitting a tree or a wall.
    void OnCollisionEnter(Collision collision)
    {
        trail.enabled = false;
    }

    public int GetThrowCount()
    {
        return this.throws;
    }

    public Vector3 GetReleasePosition()
    {
        return this.releasePosition;
    }

    //-------------------------------------------------
    protected virtual void OnHandHoverBegin(Hand hand)
    {
        bool showHint = false;

        //"Catch" the disc when it is flying through the air
        if (!attached)
        {
            // -1 turns catching off; otherwise a hand that is already grabbing catches a disc
            // moving at or above the threshold, scaled to the tracking origin's scale.
            if (catchingSpeedThreshold != -1)
            {
                float catchingThreshold = catchingSpeedThreshold * SteamVR_Utils.GetLossyScale(Player.instance.trackingOriginTransform);
                GrabTypes bestGrabType = hand.GetBestGrabbingType();

                if (bestGrabType != GrabTypes.None)
                {
                    if (rigidbody.velocity.magnitude >= catchingThreshold)
                    {
                        hand.AttachObject(gameObject, bestGrabType, attachmentFlags);
                        // showHint starts false and is never set true, so the grab hint is never
                        // shown from here.
                        showHint = false;
                    }
                }
            }
        }

        //Show the hint in case we are unable to catch the disc
        if (showHint)
        {
            hand.ShowGrabHint();
        }
    }


    //-------------------------------------------------
    protected virtual void OnHandHoverEnd(Hand hand)
    {
        hand.HideGrabHint();
    }


    //-------------------------------------------------
    // Called every Update() while a Hand is hovering over this object
    //-------------------------------------------------
    protected virtual void HandHoverUpdate(Hand hand)
    {
        GrabTypes startingGrabType = hand.GetGrabStarting();

        if (startingGrabType != GrabTypes.None)
        {
            hand.AttachObject(gameObject, startingGrabType, attachmentFlags, attachmentOffset);
            hand.HideGrabHint();
        }
    }


    //-------------------------------------------------
    // Called when this GameObject becomes attached to the hand
    //-------------------------------------------------
    protected virtual void OnAttachedToHand(Hand hand)
    {
        // Stored so that detaching restores the interpolation setting that interpolation is
        // switched off for while held.
        hadInterpolation = this.rigidbody.interpolation;

        // Release the disc from before, so no trail is being left behind while holding it
        flight.ReleaseDisc(false);

        attached = true;
        onPickUp.Invoke();
        hand.HoverLock(null);
        rigidbody.interpolation = RigidbodyInterpolation.None;
        velocityEstimator.BeginEstimatingVelocity();

        attachTime = Time.time;
        attachPosition = transform.position;
        attachRotation = transform.rotation;

        if (attachEaseIn)
        {
            attachEaseInTransform = hand.objectAttachmentPoint;
        }

        snapAttachEaseInCompleted = false;
    }


    //-------------------------------------------------
    // Called when this GameObject is detached from the hand
    //-------------------------------------------------
    protected virtual void OnDetachedFromHand(Hand hand)
    {
        attached = false;
        // Disable the flight attributes so we can throw the disc
        flight.ReleaseDisc(true);
        // Whenever the disc is thrown, we want to enable the trail renderer
        trail.enabled = true;

        onDetachFromHand.Invoke();
        hand.HoverUnlock(null);
        rigidbody.interpolation = hadInterpolation;

        Vector3 velocity;
        Vector3 angularVelocity;

        GetReleaseVelocities(hand, out velocity, out angularVelocity);

        // Only the spin about the vertical axis is kept, and it goes to FlightMechanics as yaw.
        angularVelocity.x = 0;
        angularVelocity.z = 0;
        flight.SetAngularVelocity(angularVelocity);
        rigidbody.velocity = velocity;
        // The rigidbody's own spin is cleared; FlightMechanics rotates the transform itself from
        // the stored yaw.
        rigidbody.angularVelocity = Vector3.zero;

        // Using the world position because it sometimes does not detach from its parent
        this.releasePosition = rigidbody.position;

        // Whenever this function is triggered, which means the player has thrown the disc,
        // we incremen the number of throws.
        this.throws += 1;
    }


    //-------------------------------------------------
    public virtual void GetReleaseVelocities(Hand hand, out Vector3 velocity, out Vector3 angularVelocity)
    {
        switch (releaseVelocityStyle)
        {
            case ReleaseStyle.ShortEstimation:
                velocityEstimator.FinishEstimatingVelocity();
                velocity = velocityEstimator.GetVelocityEstimate();
                angularVelocity = velocityEstimator.GetAngularVelocityEstimate();
                break;
            case ReleaseStyle.AdvancedEstimation:
                hand.GetEstimatedPeakVelocities(out velocity, out angularVelocity);
                break;
            case ReleaseStyle.GetFromHand:
                velocity = hand.GetTrackedObjectVelocity(releaseVelocityTimeOffset);
                angularVelocity = hand.GetTrackedObjectAngularVelocity(releaseVelocityTimeOffset);
                break;
            default:
            case ReleaseStyle.NoChange:
                velocity = rigidbody.velocity;
                angularVelocity = rigidbody.angularVelocity;
                break;
        }

        // Scales every estimated release speed, for example by 1.1 to give 10% more.
        if (releaseVelocityStyle != ReleaseStyle.NoChange)
            velocity *= scaleReleaseVelocity;
    }
    //-------------------------------------------------
    // Called every Update() while this GameObject is attached to the hand
    //-------------------------------------------------
    protected virtual void HandAttachedUpdate(Hand hand)
    {
        if (attachEaseIn)
        {
            // Maps the time since attaching onto 0..1 over snapAttachEaseInTime. For example, with
            // 0.15 s, 0.075 s after attaching gives 0.5 before the curve is applied.
            float t = Util.RemapNumberClamped(Time.time, attachTime, attachTime + snapAttachEaseInTime, 0.0f, 1.0f);
            if (t < 1.0f)
            {
                t = snapAttachEaseInCurve.Evaluate(t);
                transform.position = Vector3.Lerp(attachPosition, attachEaseInTransform.position, t);
                transform.rotation = Quaternion.Lerp(attachRotation, attachEaseInTransform.rotation, t);
            }
            else if (!snapAttachEaseInCompleted)
            {
                gameObject.SendMessage("OnThrowableAttachEaseInCompleted", hand, SendMessageOptions.DontRequireReceiver);
                // The flag makes the completion message go out only once per attach.
                snapAttachEaseInCompleted = true;
            }
        }

        //Trigger got released
        if (hand.IsGrabEnding(this.gameObject))
        {
            hand.DetachObject(gameObject, restoreOriginalParent);
        }
    }

    //-------------------------------------------------
    // Called when this attached GameObject becomes the primary attached object
    //-------------------------------------------------
    protected virtual void OnHandFocusAcquired(Hand hand)
    {
        gameObject.SetActive(true);
        velocityEstimator.BeginEstimatingVelocity();
    }

    //-------------------------------------------------
    // Called when another attached GameObject becomes the primary attached object
    //-------------------------------------------------
    protected virtual void OnHandFocusLost(Hand hand)
    {
        gameObject.SetActive(false);
        velocityEstimator.FinishEstimatingVelocity();
    }


    //-------------------------------------------------
    protected virtual IEnumerator LateDetach(Hand hand)
    {
        yield return new WaitForEndOfFrame();

        hand.DetachObject(gameObject, restoreOriginalParent);
    }
}
