/*
 * Creates the objects of the menu and of each hole from code whenever the host's scene handler
 * asks for them. Root makes a switched-off top-level object and queues it in roots; Child hangs an
 * object under a parent; SwitchOn turns the queued roots on in the order they were made and
 * empties the queue, so each build must end with it. Fields are wired between objects before
 * anything is on, and CourseManager, made last, comes on after the discs, menus and terrain it is
 * given. BuildHole uses the hole number both to place the cage and to tell CourseManager which
 * hole it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Valve.VR;
using Valve.VR.InteractionSystem;

/// <summary>
/// Builds the objects of a scene as its scene file would: each top-level object gets its children and
/// fields while switched off, and all are switched on at the end in order, so that each script's Awake
/// finds what it looks up.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Hole n uses cages[n - 1]: "Hole2" puts the cage at (10, 1, 50), and a hole number outside 1
    /// to 3 throws IndexOutOfRangeException.
    /// </summary>
    private static readonly Vector3[] cages = { new Vector3(0, 1, 40), new Vector3(10, 1, 50), new Vector3(0, 1, 25) };
    /// <summary>
    /// Shared by every build; roots left by a build that threw midway would be switched on by the
    /// next build's SwitchOn.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    public static void BuildMainMenu()
    {
        // One object carries both GameManager and MainMenu, found by this name through the host's
        // players command.
        GameObject manager = Root("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<MainMenu>();
        GameObject display = Root("NameDisplay");
        display.AddComponent<Text>();

        GameObject keys = Root("Keyboard");
        Keyboard keyboard = keys.AddComponent<Keyboard>();
        keyboard.nameDisplay = display;
        keyboard.gameManager = manager;
        // Row 0 holds the keys that Shift leaves alone; a letter key has a lower and an upper face.
        GameObject controls = Child(keys, "Controls");
        foreach (string name in new[] { "Shift", "Back", "Done" })
        {
            Child(Child(controls, name), "Button");
        }
        // Makes 26 letter keys in three rows named "Row qwertyuiop" and so on; Upper starts off so
        // the lower faces show first.
        foreach (string row in new[] { "qwertyuiop", "asdfghjkl", "zxcvbnm" })
        {
            GameObject rowObject = Child(keys, "Row " + row);
            foreach (char letter in row)
            {
                GameObject key = Child(rowObject, letter.ToString());
                Child(key, "Lower");
                Child(key, "Upper").SetActive(false);
                Child(key, "Button");
            }
        }
        SwitchOn();
    }

    public static void BuildHole(int hole, SteamVR_Action_Boolean trigger)
    {
        // Tagged and given a Collider so the host's ground test can hand its collider to
        // OnCollisionEnter.
        GameObject terrain = Root("Terrain");
        terrain.tag = "Terrain";
        terrain.AddComponent<Terrain>();
        terrain.AddComponent<Collider>();
        GameObject cage = Root("Cage");
        cage.transform.position = cages[hole - 1];
        // The host finds this by name and passes its collider when a disc comes within 0.5 m of
        // the cage.
        GameObject chains = Child(cage, "Chains");
        chains.tag = "Chains";
        chains.AddComponent<Collider>();
        GameObject tee = Root("Tee");
        // Every disc's spawn, set below.
        tee.transform.position = new Vector3(0, 1, 0);

        GameObject player = Root("Player");
        player.AddComponent<Player>();
        Child(player, "VRCamera").transform.localPosition = new Vector3(0, 1.7f, 0);
        GameObject handObject = Child(player, "Hand");
        handObject.transform.localPosition = new Vector3(0.3f, 1.2f, 0.3f);
        Hand hand = handObject.AddComponent<Hand>();
        hand.handType = SteamVR_Input_Sources.RightHand;
        // The hand's own transform is its attachment point.
        hand.objectAttachmentPoint = handObject.transform;
        GameObject laser = Child(handObject, "LaserPointer");
        laser.SetActive(false);

        GameObject discs = Root("Discs");
        // One disc per possible player, all off; the host treats whichever is switched on as the
        // disc in play.
        for (int number = 1; number <= GameManager.MAX_PLAYERS; number++)
        {
            GameObject disc = Child(discs, "Disc " + number);
            disc.SetActive(false);
            disc.AddComponent<Rigidbody>().mass = 0.175f;
            FlightMechanics flight = disc.AddComponent<FlightMechanics>();
            flight.initVelocity = 15;
            flight.initPitch = 2;
            flight.initRoll = 2;
            flight.initYawVelocity = 20;
            disc.AddComponent<VelocityEstimator>();
            disc.AddComponent<Interactable>();
            disc.AddComponent<TrailRenderer>().enabled = false;
            DiscMechanics mechanics = disc.AddComponent<DiscMechanics>();
            // Fresh events, so the script's Invoke calls never find null.
            mechanics.onPickUp = new UnityEvent();
            mechanics.onDetachFromHand = new UnityEvent();
            CourseMechanics course = disc.AddComponent<CourseMechanics>();
            // Disc n belongs to player n.
            course.player = number;
            course.spawn = tee;
        }

        // The menus' parent: [0] pause menu, [1] end-of-round panel, [2] scoreboard, [3] what the
        // pause menu hides (the indicator).
        GameObject menus = Root("Menus");
        // The Child calls below must keep the order listed above, since that order gives the
        // children their indices.
        GameObject pause = Child(menus, "CourseMenu");
        CourseMenu courseMenu = pause.AddComponent<CourseMenu>();
        courseMenu.laserPointer = laser;
        courseMenu.triggerAction = trigger;
        courseMenu.hand = handObject;
        GameObject panel = Child(pause, "PausePanel");
        panel.AddComponent<Text>().text = "Paused: Resume, Replay, MainMenu, QuitGame";
        panel.SetActive(false);

        GameObject endgame = Child(menus, "EndgameMenu");
        endgame.SetActive(false);
        EndgameMenu endgameMenu = endgame.AddComponent<EndgameMenu>();
        endgameMenu.laserPointer = laser;
        Child(endgame, "Title").AddComponent<Text>();
        // Created with a RectTransform, as are Buttons and the scoreboard canvas.
        Child(endgame, "ScoreboardMarker", true).transform.localPosition = new Vector3(0, 50, 0);
        Child(endgame, "Buttons", true).transform.localPosition = new Vector3(0, -300, 0);

        // The scoreboard stays hidden until the end-of-round panel takes its canvas.
        GameObject board = Child(menus, "Scoreboard");
        board.SetActive(false);
        board.AddComponent<ScoreboardManager>();
        endgameMenu.scoreboard = board;
        // Frame must come first: ScoreboardManager reads child 1 as the canvas.
        Child(board, "Frame");
        GameObject canvas = Child(board, "ScoreboardCanvas", true);
        canvas.AddComponent<Canvas>();
        string[] columns = { "Name", "Hole 1", "Hole 2", "Hole 3", "Score" };
        // Row 0 is "Par" with four cells; rows 1 to MAX_PLAYERS get five, named like "Player 2
        // Hole 3".
        for (int row = 0; row <= GameManager.MAX_PLAYERS; row++)
        {
            string rowName = row == 0 ? "Par" : "Player " + row;
            GameObject rowObject = Child(canvas, rowName);
            // The par row has no score.
            for (int column = 0; column < columns.Length - (row == 0 ? 1 : 0); column++)
            {
                Child(rowObject, rowName + " " + columns[column]).AddComponent<Text>();
            }
        }
        // Populate never writes cell 0 of the par row, so its label is set here.
        canvas.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Par";

        GameObject indicator = Child(menus, "Indicator");
        Child(indicator, "Arrow");
        Child(Child(indicator, "DistanceCanvas"), "Distance").AddComponent<Text>();
        Child(Child(indicator, "ThrowsCanvas"), "Throws").AddComponent<Text>();

        GameObject managerObject = Root("CourseManager");
        CourseManager manager = managerObject.AddComponent<CourseManager>();
        manager.discs = discs;
        manager.EndgameMenu = endgame;
        manager.scoreboard = canvas.GetComponent<Canvas>();
        manager.indicator = indicator;
        // The same number that placed the cage above.
        manager.currentHole = hole;
        endgameMenu.courseManager = managerObject;
        // CourseManager, the last root made, comes on last.
        SwitchOn();
    }

    private static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // Off before anything is added, so no script on it wakes until SwitchOn.
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    private static GameObject Child(GameObject parent, string name, bool userInterface = false)
    {
        // Children are not queued: they come on with their root unless switched off themselves.
        GameObject child = userInterface ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // A child starts at its parent's origin.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    private static void SwitchOn()
    {
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        roots.Clear();
    }
}
