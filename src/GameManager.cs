/*
 * Holds the player count and player names in static fields, so they persist across scene loads.
 * SetNumPlayers must come before SetPlayerName, because it replaces the names array and drops any
 * names already set.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public const int MAX_PLAYERS = 4;
    private static int numPlayers = 1;
    private static string[] playerNames = new string[1];

    public void SetNumPlayers(int players)
    {
        GameManager.numPlayers = players;
        GameManager.playerNames = new string[GameManager.numPlayers];
    }

    public void SetPlayerName(int playerNum, string name)
    {
        // Unlike GetPlayerName, this has no range check, so playerNum must be between 1 and the
        // current player count.
        playerNames[playerNum - 1] = name;
    }

    public static int GetNumPlayers()
    {
        return GameManager.numPlayers;
    }

    public static string GetPlayerName(int playerNum)
    {
        // A player number outside 1 to numPlayers gives an empty name rather than an out-of-range
        // error.
        if (playerNum < 1 || playerNum > GameManager.numPlayers)
        {
            return string.Empty;
        }

        return GameManager.playerNames[playerNum - 1];
    }
}
