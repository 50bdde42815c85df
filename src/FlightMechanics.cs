using UnityEngine;
using System.Linq;

/// <summary>
/// Custom disc flight model. Each physics tick, while released, it turns the stored yaw into
/// rotation and applies lift, drag and curve forces itself.
/// </summary>
public class FlightMechanics : MonoBehaviour
{
    public float initVelocity;
    public float initPitch;
    public float initRoll;
    public float initYawVelocity;

    private const float gravityMagnitude = 1.71675f;
    private const float diameter = 0.21f;

    private Rigidbody rigidbody;
    
    private bool isReleased;
    // Kept across ticks, so that Space held in one tick and let go in a later one is seen.
    private bool triggerPressed;
    private Vector3 force;
    private Vector3 angularVelocity;
    private int counter;

    public void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        counter = 0;
    }

    public void FixedUpdate()
    {   
        // Get the keyboard for doing initial tests. 
        if (Input.GetKey(KeyCode.Space))
        {
            triggerPressed = true;
        }

        // Initiate the throw by using the trigger with an event
        if (triggerPressed && !Input.GetKey(KeyCode.Space))
        {
            triggerPressed = false;
            this.isReleased = true;

            // Usually 2° for pitch (up) and 2° for roll (right) 
            transform.Rotate(this.initPitch, 0, initRoll);
            rigidbody.velocity = Vector3.forward * this.initVelocity;

            // We can only use a Vector3 to change the angular velocity
            angularVelocity = new Vector3(0, this.initYawVelocity, 0);
        }

        if (isReleased)
        {
            force = Vector3.zero;

            // We dont want the height to interfere with the vector
            Vector3 direction = rigidbody.velocity;
            direction.y = 0;

            // angularVelocity is in radians per second, and Rotate takes degrees.
            transform.Rotate(angularVelocity * (180 / Mathf.PI) * Time.deltaTime);
            float angleOfAttack, angleOfCurve;
            CalculateAngles(out angleOfAttack, out angleOfCurve, direction);
            force = CalculateForces(direction, angleOfAttack, angleOfCurve);
            rigidbody.AddForce(force);

            // Perform roll "torque" only every 30th physics tick
            if (counter % 30 == 0)
            {
                // Applied on tick 0 and then on every 30th tick after.
                Vector3 roll = CalculateRollTorque(angularVelocity.y);
                rigidbody.AddTorque(roll);
            }

            // Reduce angular velocity with each iteration by 0.1%
            angularVelocity *= 0.999f;
            counter++;
        }
    }

    public void ReleaseDisc(bool release) 
    {
        this.isReleased = release;
    }

    public void SetAngularVelocity(Vector3 velocity)
    {
        this.angularVelocity = velocity; 
    }

    public Vector3 GetForce()
    {
        return this.force;
    }
    public Vector3 GetAngularVelocity()
    {
        return this.angularVelocity;
    }

    private void CalculateAngles(out float angleOfAttack, out float angleOfCurve, Vector3 direction)
    {
        angleOfAttack = CalculateAngleOfAttack(direction);
        angleOfCurve = CalculateAngleOfCurve(direction);
    }

    private float CalculateAngleOfAttack(Vector3 direction)
    {
        // since Sin(θ) = A / B (and we are using a normalized up vector) A = Sin(θ) * B
        // because Cross[[0, 1, 0], direction] with sine rule asinθ = a (θ the angle opposite a) we get the magnitude of the vector
        float A = Mathf.Abs(Vector3.Dot(direction, this.transform.up));
        float B = direction.magnitude;
        float C = this.transform.up.magnitude;

        // With no horizontal travel there is no angle to the path; zero keeps the forces defined.
        if (B == 0)
        {
            return 0;
        }

        float angle = Mathf.Asin(A / (B * C));

        return angle; 
    }

    private float CalculateAngleOfCurve(Vector3 direction)
    {
        Vector3 side = Vector3.Cross(direction, Vector3.up);
        // Sine rule A / Sin(a) = B / Sin(b)
        float A = side.magnitude;
        float B = this.transform.up.magnitude;

        // With no horizontal travel the cross product is zero, so there is no curve angle either.
        if (A == 0)
        {
            return 0;
        }

        float a = Mathf.Abs(Vector3.Dot(side, this.transform.up)); 
        float angle = Mathf.Asin(a / (A * B));

        return angle; 
    }

    private Vector3 CalculateRollTorque(float yawVelocity)
    {
        float sideForce;
        Vector3 normalized = rigidbody.velocity.normalized;
        // Inverse cube of the yaw speed. Zero spin gives infinity, which the clamp brings down to
        // 0.1.
        sideForce = 1 / Mathf.Pow(yawVelocity, 3);

        // Bounding the forces
        sideForce = Mathf.Max(sideForce, -0.1f);
        sideForce = Mathf.Min(sideForce, 0.1f);

        return normalized * sideForce;
    }

    private Vector3 CalculateForces(Vector3 direction, float angleOfAttack, float angleOfCurve)
    {
        Vector3 lift, drag, curve;
        lift = CalculateLift(angleOfAttack, angleOfCurve);
        // Only the upward part of lift is capped at 0.1; air adds the weight of -9.81 times the
        // mass.
        lift.y = lift.y > 0.1f ? 0.1f : lift.y;
        drag = CalculateDrag(angleOfAttack, angleOfCurve);
        curve = CalculateCurve(direction, angleOfCurve);
        return lift + drag + curve;
    }

    private Vector3 CalculateLift(float angleOfAttack, float angleOfCurve)
    {
        Vector3 lift, air;
        Vector3 velocity = rigidbody.velocity;
        velocity.y = 0;

        // Power function for maintaining lift independent of pure speed 
        float speed = (2.4f * Mathf.Pow(velocity.magnitude, 0.4f) / 3);
        float inConstant = -0.35f * Mathf.Log(angleOfAttack + angleOfCurve + 1, 10);
        air = Vector3.up * (-9.81f * rigidbody.mass);
        lift = Vector3.up * Mathf.Max(0.1f, inConstant + speed);
        
        return lift + air;
    }

    private Vector3 CalculateDrag(float angleOfAttack, float angleOfCurve)
    {
        Vector3 xzDrag;
        Vector3 direction = rigidbody.velocity;
        direction.y = 0;
        direction = direction.normalized;
        // Drag works in degrees, while lift and curve use the radians from CalculateAngles.
        angleOfAttack *= (180 / Mathf.PI);
        angleOfCurve *= (180 / Mathf.PI);
        // The +3 keeps the logarithm's argument positive and non-zero at zero angle.
        float xzFactor = 0.25f * Mathf.Log(angleOfAttack + 3, 10);
        float yFactor = 0.3f * Mathf.Log(angleOfAttack + angleOfCurve + 3, 10);
        xzDrag = direction * (xzFactor * -0.7f);
        xzDrag.y = -yFactor;

        return xzDrag;
    }

    private Vector3 CalculateCurve(Vector3 direction, float angleOfCurve)
    {
        Vector3 cross = Vector3.Cross(direction, this.transform.up);

        // The disc's up is parallel to the flight path, or the path is empty, so there is no side
        // to curve toward.
        if (cross.y == 0f)
        {
            return Vector3.zero;
        }

        Vector3 curve;
        if (cross.y > 0)
        {
            curve = Vector3.Cross(Vector3.up, direction);
        }
        else
        {
            curve = Vector3.Cross(direction, Vector3.up);
        }

        // Reduce the angle and make sure we are aiming in the XZ-plane
        curve.y = 0;
        curve = curve.normalized;
        return curve * Mathf.Sin(angleOfCurve);
    }
}
