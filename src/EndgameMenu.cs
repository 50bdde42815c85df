/*
 * Builds the end-of-round menu when it is enabled. It places itself in front of the player, shows
 * the winner, moves the scoreboard canvas into itself and moves the buttons to fit the number of
 * players. Its buttons start a new round, return to the main menu or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndgameMenu : MonoBehaviour
{
    public GameObject courseManager;
    public GameObject laserPointer;
    public GameObject scoreboard;

    // On manager holding, fill the fields with the names
    // of the players and fill each individual hole score depending on the amount of holes

    // Also, will have buttons to go back to menus and replay, as well as okay so we can continue
    // close to the player.

    void OnEnable()
    {
        // The scoreboard is filled before its canvas is moved, so the moved canvas already holds
        // this round's results.
        this.laserPointer.SetActive(true);
        scoreboard.GetComponent<ScoreboardManager>().Populate();   
        // The forward direction is worked out once and used both to turn the menu and to place it,
        // so the menu faces the way it was placed.
        Vector3 direction = CalculateForward();
        this.transform.forward = direction;
        this.transform.position = CalculateMenuPosition(direction);
        string winner = courseManager.GetComponent<CourseManager>().GetWinningPlayer();
        this.transform.GetChild(0).GetComponent<Text>().text = winner + " Wins!";
        MoveScoreboard(scoreboard);
        AdjustButtonsPosition();

    }

    private Vector3 CalculateMenuPosition(Vector3 direction)
    {
        GameObject player = GameObject.Find("Player");
        Vector3 position = player.transform.position;
        // The menu goes 3 units along the flattened view direction from the Player object, then
        // 1.5 units up, so it sits at about eye height.
        position = position + (direction * 3);
        position.y += 1.5f;

        return position;

    }

    private Vector3 CalculateForward()
    {
        Vector3 direction = GameObject.Find("VRCamera").transform.forward;
        // Dropping the vertical part keeps the menu upright when the headset is tilted up or down.
        direction.y = 0;
        direction.Normalize();
        return direction;
    }

    private void MoveScoreboard(GameObject board)
    {
        GameObject canvas = board.transform.GetChild(1).gameObject;
        // The scoreboard's second child is moved under this menu and given the position and
        // rotation of the menu's own second child, so it takes that child's place in the layout.
        canvas.transform.SetParent(this.transform);
        canvas.transform.SetAsLastSibling();
        canvas.GetComponent<RectTransform>().anchoredPosition3D = this.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D;
        canvas.transform.rotation = this.transform.GetChild(1).rotation;
    }

    private void AdjustButtonsPosition()
    {
        GameObject canvas = this.transform.GetChild(2).gameObject;
        // Each unused player slot lifts the buttons by 100 units; for example, with 2 of 4 players
        // the offset is (4 - 2) * 100 = 200.
        int buttonsOffset = (GameManager.MAX_PLAYERS - GameManager.GetNumPlayers()) * 100;
        Vector3 newPosition = canvas.GetComponent<RectTransform>().anchoredPosition3D;
        newPosition.y += buttonsOffset;
        canvas.GetComponent<RectTransform>().anchoredPosition3D = newPosition;
    }

    public void PlayAgain()
    {
        // ResetGame marks a new round, so the next CourseManager to wake creates new throw and
        // score arrays instead of keeping this round's.
        courseManager.GetComponent<CourseManager>().ResetGame();
        SceneManager.LoadScene("Hole1");
    }

    public void ReturnToMenu()
    {
        courseManager.GetComponent<CourseManager>().ResetGame();
        SceneManager.LoadScene("Main Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
