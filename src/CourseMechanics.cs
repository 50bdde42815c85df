using UnityEngine;

/// <summary>
/// Per-disc course logic. The disc's landing ends the turn, and hitting the chains ends the hole
/// for that player.
/// </summary>
public class CourseMechanics : MonoBehaviour
{
    public GameObject spawn;
    private CourseManager courseManager;
    private DiscMechanics discMechanics;
    private FlightMechanics flight;
    private Rigidbody rigidbody;
    protected int throws;
    private bool complete;
    public int player;

    // Called before first frame, but after the creation of the object
    private void Awake()
    {
        // When the disc is spawned, it is moved to the hole's tee.
        complete = false;
        rigidbody = GetComponent<Rigidbody>();
        flight = GetComponent<FlightMechanics>();
        discMechanics = GetComponent<DiscMechanics>();
        courseManager = GameObject.Find("CourseManager").GetComponent<CourseManager>();
        transform.position = spawn.transform.position;
    }

    // Collisions with the Terrain are used to determine when a single disc should stop, and
    // what the next course player should be.
    // Chains collisions can be used to determine whether the current hole has been completed
    private void OnCollisionEnter(Collision collision)
    {
        // Everytime there is a collision with the discs, it is as if these items have been reset.
        // We want our discs to be the children of the Discs Empty Object (playground).
        // This achievement is still based on a hardcoded call.
        this.transform.SetParent(GameObject.Find("Discs").transform);
        // Keeps the sibling order equal to player minus one, which CourseManager depends on when
        // it indexes discs by player.
        this.transform.SetSiblingIndex(player - 1);

        print("Player " + player + " collided with " + collision.collider.name);
        if (collision.collider.tag == "Terrain")
        {
            // Release the disc to make sure that ReleaseDisc(false) has been called and
            // the angular velocity and the rigidbody velocity have both been resetted.
            flight.ReleaseDisc(false);

            // Move the disc by a fixed amount from the position where it
            // collided with the terrain.

            // We want to get the direction but not with the height.
            Vector3 nudge = rigidbody.velocity;
            // Ignores vertical speed so the nudge stays horizontal. With no horizontal speed the
            // nudge is zero.
            nudge.y = 0;

            // Only move 20cm along the horizontal direction of travel.
            nudge = nudge.normalized * 0.2f;

            Vector3 newPosition = transform.position + nudge;
            // Places the disc 1 m above the terrain at the nudged point, so it rests above the
            // ground ready for the next throw.
            newPosition.y = Terrain.activeTerrain.SampleHeight(newPosition) + 1.0f;
            transform.position = newPosition;

            // Reset all velocities at this states so that the object immediately stops going forward
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            // Clears the tilt from flight so the disc starts level on its next throw.
            transform.rotation = Quaternion.Euler(Vector3.zero);

            // Tell the course manager that the next player should start throwing
            courseManager.NextPlayer(player);
        }
        
        // This is not an else; a single collision object is expected to carry only one of the two
        // tags.
        if (collision.collider.tag == "Chains")
        {
            // Tell the Hole that this particular disc has completed the hole only once.
            // There is no need to continue tracking this disc as it has no purpose.
            // After it has been determined to be true, this will stop the availability
            // of the disc being thrown by the Course Manager, as it has no purpose
            // after completing a hole. 
            complete = true;
            // This local hides the field throws; the value comes from DiscMechanics, which counts
            // releases.
            int throws = discMechanics.GetThrowCount();
            print("Player " + player + " completed hole " + courseManager.currentHole + " in " + throws + " throws");
            GameObject.Find("CourseManager").GetComponent<CourseManager>().UpdateThrows(player, throws);
            courseManager.NextPlayer(player);
        }
    }

    public bool CompletedHole()
    {
        return complete;
    }
}
