using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Tracks turns, throws and scores across the holes of one round; its round state is static, so it
/// outlives the scene reloads between holes.
/// </summary>
public class CourseManager : MonoBehaviour
{
    public GameObject discs;
    public GameObject EndgameMenu;
    public Canvas scoreboard;

    public GameObject indicator;

    // A boolean used to determine whether or not a new round has started.
    private static bool newRound = true;

    // The static values for holePars and numHoles, so that they do not need to be
    // reset every time a new hole is played.
    private static int[,] playersThrowCount;

    // Default values are set for the current array of scores.
    private static int[] scores;
    /// <summary>
    /// Par per hole, indexed by hole number minus one; it needs one entry per hole up to numHoles.
    /// </summary>
    private static int[] holePars = new int[] { 6, 7, 4 };

    // Static variable to decide how many holes a player
    // has to play per round.
    private static int numHoles = 3;

    public int currentHole;

    // Awake is called when the object is loaded, before the first frame update
    void Awake()
    {
        // Get the number of players from the Game Manager
        int numPlayers = GameManager.GetNumPlayers();

        // If we are at a new round, then we reset the values of the arrays
        // Otherwise, we keep them the same as the last hole
        if (newRound)
        {
            // Sized from the player count at the first hole of a round; if that count changes
            // mid-round, later indexing by player goes out of range.
            playersThrowCount = new int[numPlayers, numHoles];
            scores = new int[numPlayers];

            // After the values have been reset, we say that a new round has not been reached
            newRound = false;
        }

        // Activate the first child in the discs playground, so the rest can proceed
        GameObject firstDisc = discs.transform.GetChild(0).gameObject;
        // Only the first disc is switched on here; every other disc stays inactive until
        // NextPlayer hands it the turn.
        firstDisc.SetActive(true);

        // Set the Indicator to move with the first child
        SetIndicator(firstDisc);
    }

    /// <summary>
    /// player is 1-based and doubles as the disc's sibling index plus one, which CourseMechanics
    /// keeps by reordering on every collision.
    /// </summary>
    public void NextPlayer(int player)
    {
        // Deactivate the disc currently on the playground, because the player script
        // has already been deactivated.
        discs.transform.GetChild(player - 1).gameObject.SetActive(false);
        GameObject nextPlayer = GetNextDisc(player);

        if (nextPlayer == null)
        {
            // If the current hole was the last one, then we go to the ending menu 
            if (currentHole == numHoles)
            {
                this.EndgameMenu.SetActive(true);
            }

            // Otherwise, we just go to the next hole.
            else
            {
                // Scene names must follow the pattern Hole1, Hole2 and so on; for example, hole 2
                // loads "Hole3".
                SceneManager.LoadScene("Hole" + (currentHole + 1));
            }
        }

        else
        {
            nextPlayer.SetActive(true);
            GameObject.Find("Player").transform.position = GetNewPlayerPosition(nextPlayer.transform.position);

            // Set the Indicator to move with the next player
            SetIndicator(nextPlayer);
        }
    }

    /// <summary>
    /// Stores the hole's throw total and adds the difference from par to the running score; for
    /// example, 5 throws on a par 7 adds -2.
    /// </summary>
    public void UpdateThrows(int player, int throws)
    {
        // Update the count of throws for the current hole and the current player
        int playerIndex = player - 1;
        int holeIndex = currentHole - 1;
        int reqThrows = holePars[holeIndex];
        // A replayed hole replaces the result the player already had on it, so take that back out.
        if (playersThrowCount[playerIndex, holeIndex] > 0)
        {
            scores[playerIndex] -= playersThrowCount[playerIndex, holeIndex] - reqThrows;
        }
        playersThrowCount[playerIndex, holeIndex] = throws;
        scores[playerIndex] += throws - reqThrows;
    }

    private GameObject GetNextDisc(int currPlayer)
    {
        int count = GameManager.GetNumPlayers();

        // We are trying to find the disc of the next player, but we cannot index
        // any player. For example, if we are player 4 out of 4, we know that there
        // are no other players so we wrap the query back around to the starting player.
        // If we cannot find any more players with discs, it means we have finished the hole.

        for (int i = 0; i < count; i++)
        {
            // currPlayer is 1-based, so (currPlayer + i) % count already starts at the next
            // player's 0-based index. For example, with 4 players and player 4: 4 % 4 = 0, the
            // first player, with the current player checked last when i = count - 1.
            int nextPlayer = (currPlayer + i) % count;
            GameObject nextDisc = discs.transform.GetChild(nextPlayer).gameObject;
            if (!nextDisc.GetComponent<CourseMechanics>().CompletedHole())
            {
                return nextDisc;
            }
        }
        // Null means every disc has reached the chains, so the hole is over.
        return null;
    }

    private Vector3 GetNewPlayerPosition(Vector3 discPosition)
    {
        // The cage position is used to get the direction from the cage to the disc
        Vector3 cagePosition = GameObject.Find("Cage").transform.position;

        // We want to do the calculations in 2 dimensions, and add the height back afterwards
        cagePosition.y = 0;
        // Flattening both points means the direction is horizontal only. If the disc sits straight
        // above or below the cage, normalized gives zero and the player stands on the disc.
        discPosition.y = 0;

        // Calculate the position of the player as half a metre further from the cage
        // than the disc.
        Vector3 posDifference = 0.5f * (discPosition - cagePosition).normalized;
        // The player stands on the far side of the disc from the cage, so the throw goes toward
        // the basket.
        Vector3 playerPosition = discPosition + posDifference;

        // Add back the height from the terrain at the new position
        playerPosition.y = Terrain.activeTerrain.SampleHeight(playerPosition);
        return playerPosition;
    }

    private void SetIndicator(GameObject disc)
    {
        // Lowering the disc position by 0.7m to place the indicator
        Vector3 discPosition = disc.transform.position;
        discPosition.y = discPosition.y - 0.7f;

        // Move the indicator close to the disc's playground position
        indicator.transform.position = discPosition;

        // Direction vector from the disc to the chains
        Vector3 direction = (GameObject.Find("Cage").transform.position - discPosition);

        // Ignore the height difference
        direction.y = 0;

        // Set the parent object's projection to point in the same direction
        // as the corresponding course disc
        indicator.transform.forward = direction;

        // Truncated to whole metres for display; for example, 12.9 becomes "12m".
        int discDistance = (int)Vector3.Magnitude(direction);

        // Retrieve the distance canvas, and then change the distance
        GameObject distanceCanvas = indicator.transform.GetChild(1).GetChild(0).gameObject;
        distanceCanvas.GetComponent<Text>().text = discDistance + "m";

        // Repeat for the throws canvas
        int throwCount = disc.GetComponent<DiscMechanics>().GetThrowCount();
        GameObject throwsCanvas = indicator.transform.GetChild(2).GetChild(0).gameObject;
        // Shown as the upcoming throw number, so a disc with 0 throws reads "Throw 1".
        throwsCanvas.GetComponent<Text>().text = "Throw " + (throwCount + 1);
    }

    /// <summary>
    /// Only sets the flag; the arrays are rebuilt on the next Awake, which needs a scene load.
    /// </summary>
    public void ResetGame()
    {
        newRound = true;
    }

    public int GetThrowCount(int hole, int player)
    {
        return playersThrowCount[player - 1, hole - 1];
    }

    public int GetScore(int player)
    {
        return scores[player - 1];
    }

    public int GetHoleCount()
    {
        return numHoles;
    }
    public int GetPar(int hole)
    {
        return holePars[hole - 1];
    }

    /// <summary>
    /// Lowest score against par wins; a tie goes to the lower player number.
    /// </summary>
    public string GetWinningPlayer()
    {
        // Nothing too crazy, just linearly comparing the values
        // of the scores array until the end is reached. If there
        // are two same minimum values, the first one wins.

        int winning = 0;
        for (int i = 1; i < scores.Length; i++)
        {
            if (scores[i] < scores[winning])
            {
                winning = i;
            }
        }

        // Adds 1 because GetPlayerName is 1-based.
        return GameManager.GetPlayerName(winning + 1);
    }
}
