using UnityEngine;
using Xunit;

// The game keeps its round in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The flight model's forces on a disc object.
/// </summary>
public class FlightTests
{
    [Fact]
    public void ReleasedDiscGetsCappedLiftAndDragAgainstItsTravel()
    {
        GameObject disc = new GameObject("Disc");
        Rigidbody body = disc.AddComponent<Rigidbody>();
        body.mass = 0.175f;
        FlightMechanics flight = disc.AddComponent<FlightMechanics>();
        body.velocity = new Vector3(0, 0, 10);
        Time.deltaTime = 0.02f;

        flight.ReleaseDisc(true);
        flight.SetAngularVelocity(new Vector3(0, 20, 0));
        flight.FixedUpdate();

        // Flying level, the lift less the weight is over 0.1 N and capped there; the drag at a zero
        // angle pulls down and against the travel.
        Vector3 force = flight.GetForce();
        Assert.Equal(0.1f - 0.3f * Mathf.Log(3, 10), force.y, 4);
        Assert.Equal(-0.7f * 0.25f * Mathf.Log(3, 10), force.z, 4);
        Assert.Equal(0f, force.x, 4);
        Assert.Equal(force.z, body.addedForce.z, 4);

        // The roll torque, along the travel, comes on the first tick and then every 30th; the spin
        // loses 0.1% a tick.
        Assert.Equal(1 / 8000f, body.addedTorque.z, 6);
        for (int tick = 1; tick < 30; tick++)
        {
            body.addedTorque = Vector3.zero;
            flight.FixedUpdate();
            Assert.Equal(Vector3.zero, body.addedTorque);
        }
        flight.FixedUpdate();
        Assert.NotEqual(Vector3.zero, body.addedTorque);
        Assert.Equal(20 * Mathf.Pow(0.999f, 31), flight.GetAngularVelocity().y, 4);
    }
}
