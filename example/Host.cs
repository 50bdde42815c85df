/*
 * Runs the game's scripts as a console program driven by typed commands. Main loads the menu, then
 * reads standard input line by line, passes each line to Run and prints the visible state with
 * Show after it. Each scene load raises sceneLoaded, whose handler, wired once in the static
 * constructor, reaches the live Host through the static field current and has Scenes build that
 * scene's objects. Frame sends Update to each object found; Tick sends FixedUpdate, moves each
 * non-kinematic rigidbody by the forces gathered since the last tick, then tests each moving body
 * against the cage's chains and the ground.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using Valve.VR.InteractionSystem;

/// <summary>
/// The start: plays the engine's part (builds each scene as it loads, runs the frames and the physics
/// ticks) and the player's (turns each typed command into what a player does), and prints what the
/// player would see.
/// </summary>
public class Host
{
    /// <summary>
    /// One step of the shared clock: Frame and Tick each add it to Time.time, so a grip-and-release
    /// (two frames) moves the clock on by 0.04 s.
    /// </summary>
    public const float TickSeconds = 0.02f;
    /// <summary>
    /// The longest flight Fly simulates while waiting for a hit.
    /// </summary>
    private const float FlightSeconds = 20;

    /// <summary>
    /// The instance the static scene and quit handlers act on; each constructor overwrites it, so
    /// only the most recently made Host builds scenes or sees the quit.
    /// </summary>
    private static Host current;

    /// <summary>
    /// Build hands this action to each hole's pause menu, so the trigger command and the menu use
    /// the same object.
    /// </summary>
    public readonly SteamVR_Action_Boolean trigger = new SteamVR_Action_Boolean();
    /// <summary>
    /// Main checks this before reading each line, so the loop ends right after the command that
    /// quit the game.
    /// </summary>
    public bool quit;
    private Rigidbody lastHit;

    static Host()
    {
        // The handlers are attached before the first Host exists; a scene load before any Host is
        // constructed would find current null.
        SceneManager.sceneLoaded += scene => current.Build(scene);
        Application.quitting += () => current.quit = true;
    }

    public Host()
    {
        current = this;
    }

    public static void Main()
    {
        Host host = new Host();
        SceneManager.LoadScene("Main Menu");
        host.Show();
        string line;
        // Stops on quit or at the end of input, where ReadLine returns null.
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                // Only FormatException and InvalidOperationException (bad numbers, objects not in
                // the scene) are printed and skipped; any other exception ends the program.
                host.Run(line);
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine(e.Message);
            }
            host.Show();
        }
    }

    private void Build(Scene scene)
    {
        // Any other name is read as "Hole" plus a number: "Hole2" leaves "2" and builds hole 2; a
        // name without a number there makes int.Parse throw FormatException.
        if (scene.name == "Main Menu")
        {
            Scenes.BuildMainMenu();
        }
        else
        {
            Scenes.BuildHole(int.Parse(scene.name.Substring("Hole".Length)), trigger);
        }
    }

    public void Run(string line)
    {
        // Repeated spaces give no empty words, and a blank line gives none at all, which the empty
        // case ignores.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "players":
                // The menu's buttons offer one to MAX_PLAYERS players.
                int players = (int)Number(words, 1);
                // The cast drops the fraction, so "players 2.9" sets two players and "players 0.5"
                // becomes 0 and is refused.
                if (players < 1 || players > GameManager.MAX_PLAYERS)
                {
                    throw new FormatException("players takes 1 to " + GameManager.MAX_PLAYERS);
                }
                Need("GameManager").GetComponent<GameManager>().SetNumPlayers(players);
                break;
            case "type":
                // Reads the raw line, not the words, so inner spaces are typed too: "type  ann
                // lee" sends the seven characters of "ann lee", one call each.
                foreach (char key in line.Trim().Substring("type".Length).Trim())
                {
                    KeyboardInScene().CharacterInput(key.ToString());
                }
                break;
            case "shift":
                KeyboardInScene().Shift();
                break;
            case "back":
                KeyboardInScene().Back();
                break;
            case "done":
                KeyboardInScene().Done();
                break;
            case "throw":
                // The first three numbers are the hand's tracked velocity and the fourth its spin
                // about the y axis; all four are parsed before Release runs, so a missing one
                // throws before the hand moves.
                Vector3 velocity = new Vector3(Number(words, 1), Number(words, 2), Number(words, 3));
                Fly(Release(velocity, new Vector3(0, Number(words, 4), 0)));
                break;
            case "space":
                // Taken before the tick, so Fly follows this disc even if the tick changes which
                // child of Discs is switched on.
                GameObject disc = DiscInPlay();
                // Space is held for exactly one physics tick and no Update is sent meanwhile, so
                // only FixedUpdate code can see it through Input.GetKey.
                Input.heldKeys.Add(KeyCode.Space);
                Tick();
                Input.heldKeys.Remove(KeyCode.Space);
                Fly(disc);
                break;
            case "trigger":
                Hand hand = HandInScene();
                trigger.SetState(hand.handType, true);
                trigger.SetState(hand.handType, false);
                break;
            case "click":
                // Names are single words, so an object such as "Disc 1" can't be clicked; the
                // method is sent with no argument.
                if (words.Length < 3)
                {
                    throw new FormatException("click takes an object and a method");
                }
                Need(words[1]).SendMessage(words[2]);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// The hand hovers over the disc in play, grips for a frame, and lets go for a frame while moving
    /// at the given tracked velocities.
    /// </summary>
    public GameObject Release(Vector3 velocity, Vector3 angularVelocity)
    {
        GameObject disc = DiscInPlay();
        Hand hand = HandInScene();
        hand.hoveringInteractable = disc.GetComponent<Interactable>();
        hand.grip = true;
        Frame();
        // The velocities are in place for the frame in which the grip is already off.
        hand.grip = false;
        hand.trackedVelocity = velocity;
        hand.trackedAngularVelocity = angularVelocity;
        Frame();
        // Cleared after the release frame so later frames don't report the throw's motion.
        hand.trackedVelocity = Vector3.zero;
        hand.trackedAngularVelocity = Vector3.zero;
        hand.hoveringInteractable = null;
        return disc;
    }

    /// <summary>
    /// Physics ticks until the disc collides, or until FlightSeconds have passed.
    /// </summary>
    public void Fly(GameObject disc)
    {
        Rigidbody body = disc.GetComponent<Rigidbody>();
        // Cleared first, so a hit from an earlier flight doesn't end this one at once.
        lastHit = null;
        // Stops after the tick in which Collide records this disc, or after about 20 / 0.02 = 1000
        // ticks.
        for (int tick = 0; tick < FlightSeconds / TickSeconds && lastHit != body; tick++)
        {
            Tick();
        }
    }

    public void Frame()
    {
        Time.deltaTime = TickSeconds;
        Time.time += TickSeconds;
        Send("Update");
    }

    public void Tick()
    {
        Time.deltaTime = TickSeconds;
        Time.time += TickSeconds;
        Send("FixedUpdate");
        // Every body is moved before any is tested, so each hit is judged at this tick's new
        // positions.
        Rigidbody[] bodies = GameObject.FindObjectsOfType<Rigidbody>();
        foreach (Rigidbody body in bodies)
        {
            Move(body);
        }
        foreach (Rigidbody body in bodies)
        {
            Collide(body);
        }
    }

    private static void Send(string message)
    {
        foreach (Transform node in GameObject.FindObjectsOfType<Transform>())
        {
            node.gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    private static void Move(Rigidbody body)
    {
        // There is no gravity of the host's own: the flight model adds the disc's weight itself.
        if (!body.isKinematic)
        {
            // Force over mass for one tick: a 0.175 kg disc's weight of about 1.72 N adds 1.72 ×
            // 0.02 / 0.175 ≈ 0.196 m/s, which is 9.81 × 0.02.
            body.velocity += body.addedForce * (TickSeconds / body.mass);
            // A torque turns a body as if its mass sat a metre from the axis.
            body.angularVelocity += body.addedTorque * (TickSeconds / body.mass);
            // Caps the spin but keeps its axis: with the stub default of 7, a spin of 20 rad/s
            // comes out as 7.
            if (body.angularVelocity.magnitude > body.maxAngularVelocity)
            {
                body.angularVelocity = body.angularVelocity.normalized * body.maxAngularVelocity;
            }
            body.position += body.velocity * TickSeconds;
            // At 7 rad/s one tick turns 0.14 rad, about 8.02 degrees, applied in world space by
            // multiplying on the left; zero spin gives the identity, since a zero axis normalizes
            // to zero.
            float degrees = body.angularVelocity.magnitude * TickSeconds * Mathf.Rad2Deg;
            body.transform.rotation = Quaternion.AngleAxis(degrees, body.angularVelocity) * body.transform.rotation;
        }
        // Cleared for kinematic bodies too, so no force carries into the next tick.
        body.addedForce = Vector3.zero;
        body.addedTorque = Vector3.zero;
    }

    private void Collide(Rigidbody body)
    {
        // A body at rest, or one whose scene was dropped during this tick, hits nothing new.
        if (!body.gameObject.activeInHierarchy || body.velocity.magnitude == 0)
        {
            return;
        }
        Vector3 position = body.position;
        Collider hit = null;
        // Tested before the ground, so within 0.5 m of the cage counts as the chains even below
        // ground: hole 1's cage at (0, 1, 40) catches a disc at (0.3, 1.2, 40.2), 0.41 m away.
        if ((position - Need("Cage").transform.position).magnitude <= 0.5f)
        {
            hit = Need("Chains").GetComponent<Collider>();
        }
        else if (position.y <= Terrain.activeTerrain.SampleHeight(position))
        {
            hit = Terrain.activeTerrain.GetComponent<Collider>();
        }
        if (hit != null)
        {
            lastHit = body;
            // Sent on every tick the body moves inside the zone or under the ground, not only the
            // first.
            body.gameObject.SendMessage("OnCollisionEnter", new Collision(hit), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The scene's name, each active text, and on a hole where the disc in play and the player stand.
    /// </summary>
    public void Show()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "]");
        foreach (Text text in GameObject.FindObjectsOfType<Text>())
        {
            Console.WriteLine("  " + text.name + ": " + text.text);
        }
        GameObject player = GameObject.Find("Player");
        // The menu has no Discs object, and DiscInPlay(false) gives null when none is on, so Show
        // never throws over a missing disc.
        GameObject disc = GameObject.Find("Discs") == null ? null : DiscInPlay(false);
        if (disc != null)
        {
            Console.WriteLine("  " + disc.name + " at " + disc.transform.position);
        }
        if (player != null)
        {
            Console.WriteLine("  Player at " + player.transform.position);
        }
    }

    /// <summary>
    /// The one disc that is switched on under "Discs".
    /// </summary>
    public static GameObject DiscInPlay(bool required = true)
    {
        // The first child whose own flag is on wins, whether or not Discs itself is active.
        Transform discs = Need("Discs").transform;
        for (int i = 0; i < discs.childCount; i++)
        {
            if (discs.GetChild(i).gameObject.activeSelf)
            {
                return discs.GetChild(i).gameObject;
            }
        }
        return required ? throw new InvalidOperationException("no disc is in play") : null;
    }

    public static GameObject Need(string name)
    {
        return GameObject.Find(name) ?? throw new InvalidOperationException("no " + name + " here");
    }

    private static Keyboard KeyboardInScene()
    {
        return Need("Keyboard").GetComponent<Keyboard>();
    }

    private static Hand HandInScene()
    {
        return Need("Hand").GetComponent<Hand>();
    }

    private static float Number(string[] words, int index)
    {
        // A missing number throws FormatException naming the command: "throw 1 2" reports "throw
        // is missing a number".
        if (index >= words.Length)
        {
            throw new FormatException(words[0] + " is missing a number");
        }
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }
}
