using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause menu that the hand's trigger toggles. It turns off the other menus under the same parent
/// while it is open.
/// </summary>
public class CourseMenu : MonoBehaviour
{
    public GameObject laserPointer;

    public SteamVR_Action_Boolean triggerAction;
    public GameObject hand;
    private Hand hand_s;
    bool open;

    // Handles the menu initialization and subscribes the hand to the trigger action
    private void OnEnable()
    {
        print("Enabled");
        this.open = false;
        hand_s = hand.GetComponent<Hand>();
        // OnDisable removes this listener with the same hand type, so the pair must stay matched
        // or a stale listener would keep firing.
        triggerAction.AddOnChangeListener(OnActionChange, hand_s.handType);
    }

    // Unsubscribes the hand to the trigger action as the object is disabled in the main loop
    private void OnDisable()
    {
        print("Disabled");
        triggerAction.RemoveOnChangeListener(OnActionChange, hand_s.handType);
    }

    // Handles the opening and closing of the menu with a trigger pull action event
    private void OnActionChange(SteamVR_Action_In actionIn)
    {
        // The listener fires on both press and release; only the press toggles the menu.
        if (triggerAction.GetStateDown(hand_s.handType))
        {
            if (open)
            {
                CloseMenu();
            }
            else
            {
                OpenMenu();
            }
        }
    }

    // Opens the menu in front of the player and deactivates the other menus
    private void OpenMenu()
    {
        print("Menu Opened");
        this.open = true;
        transform.GetChild(0).gameObject.SetActive(true);
        laserPointer.SetActive(true);
        MoveMenuToPlayer();
        SetSiblingsActive(false);

    }

    // Closes the menu
    private void CloseMenu()
    {
        print("Menu Closed");
        this.open = false;
        laserPointer.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
        SetSiblingsActive(true);

    }

    // Quit to desktop button function
    public void QuitGame()
    {
        Application.Quit();
    }

    // Returns to menu function
    public void MainMenu()
    {
        // Leaving the hole ends the round.
        GameObject.Find("CourseManager").GetComponent<CourseManager>().ResetGame();
        SceneManager.LoadScene("Main Menu");
    }

    // Replays the current hole function
    public void Replay()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Resumes the game by deactivating the menu
    public void Resume()
    {
        CloseMenu();
    }

    // Makes sure that the rest of the menus are not active while the pause menu is open
    private void SetSiblingsActive(bool active)
    {   
        Transform tf = this.transform.parent;
        int count = tf.childCount;
        // The first three children of the parent are left alone; every child from index 3 on is
        // toggled.
        for(int i = 3; i < count; i++)
        {
            tf.GetChild(i).gameObject.SetActive(active);
        }
    }

    // Moves the menu to a 1.5meter distance of the player wherever he's facing.
    private void MoveMenuToPlayer()
    {
        Transform head = GameObject.Find("VRCamera").transform;
        Vector3 forward = head.forward;
        forward.y = 0;
        forward.Normalize();

        // Uses the horizontal gaze so the menu stays upright even when the head tilts. Looking
        // straight up or down leaves forward as zero.
        transform.position = head.position + forward * 1.5f;
        transform.forward = forward;
    }
}
