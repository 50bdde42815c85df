/*
 * Runs the on-screen name keyboard. It builds one player's name at a time, hands each finished
 * name to the GameManager and starts hole 1 once every player has a name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Keyboard : MonoBehaviour
{
    public const int MAX_LENGTH = 8;
    public GameObject nameDisplay;
    public GameObject gameManager;

    private string playerName;
    private bool uppercase;
    private int currentPlayer = 1;
    // Start is called before the first frame update
    void Start()
    {
        this.uppercase = false;
        ResetTextField();
    }

    public void CharacterInput(string c)
    {
        // The default text "Player 1" is already 8 characters, so key presses add nothing until
        // Back has removed some.
        if (this.playerName.Length < MAX_LENGTH)
        {
            if (this.uppercase)
            {
                this.playerName = this.playerName + c.ToUpper();
                // Shift is called again right after one uppercase character, so it works as a
                // one-shot shift and turns itself off.
                Shift();
            }
            else
            {
                this.playerName = this.playerName + c;
            }
        }
        UpdateDisplay();
    }

    public void Done()
    {
        this.gameManager.GetComponent<GameManager>().SetPlayerName(currentPlayer, playerName);
        // The player number moves on only after the name is stored, so names fill slots 1, 2 and
        // so on in order.
        currentPlayer++;
        if (currentPlayer > GameManager.GetNumPlayers())
        {
            // After the last player's name, hole 1 is started through the MainMenu component on
            // the GameManager object.
            GameObject.Find("GameManager").GetComponent<MainMenu>().PlayHole(1);
        }
        else
        {
            ResetTextField();
        }
    }

    public void Back()
    {
        if (this.playerName.Length > 0)
        {
            this.playerName = this.playerName.Substring(0, this.playerName.Length - 1);
            UpdateDisplay();
        }

    }

    public void Shift()
    {
        this.uppercase = !this.uppercase;
        int rows = transform.childCount;

        // The loop starts at 1, so the first child is skipped and is not treated as a row of keys.
        for (int i = 1; i < rows; i++)
        {
            Transform curRow = transform.GetChild(i);
            int charCount = curRow.childCount;

            for (int j = 0; j < charCount; j++)
            {
                Transform key = curRow.GetChild(j);
                // Only keys with more than two children have their case label swapped; other keys
                // keep a single label.
                if (key.childCount > 2)
                {
                    SwapCase(key);
                }
            }
        }
    }

    private void SwapCase(Transform key)
    {
        if (this.uppercase == true)
        {
            // When uppercase, the first child label is hidden and the second is shown; lowercase
            // does the reverse.
            key.GetChild(0).gameObject.SetActive(false);
            key.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            key.GetChild(1).gameObject.SetActive(false);
            key.GetChild(0).gameObject.SetActive(true);
        }
    }

    private void UpdateDisplay()
    {
        nameDisplay.GetComponent<Text>().text = this.playerName;
    }

    private void ResetTextField()
    {
        // Each player starts from the default name "Player N", which they can delete with Back or
        // keep.
        this.playerName = "Player " + this.currentPlayer;
        UpdateDisplay();
    }
}
