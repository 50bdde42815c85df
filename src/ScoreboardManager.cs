using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the end-of-round scoreboard. Child 1 of this object is its canvas. The canvas's child 0 is
/// the row of pars, and children 1 to GameManager.MAX_PLAYERS hold one player each. In every row,
/// cell 0 holds the name, cells 1 to the hole count one hole each, and the cell after them the score.
/// </summary>
public class ScoreboardManager : MonoBehaviour
{
    public void Populate()
    {
        CourseManager courseManager = GameObject.Find("CourseManager").GetComponent<CourseManager>();
        Transform canvas = transform.GetChild(1);
        int holes = courseManager.GetHoleCount();

        for (int hole = 1; hole <= holes; hole++)
        {
            SetCell(canvas.GetChild(0), hole, courseManager.GetPar(hole).ToString());
        }

        for (int player = 1; player <= GameManager.MAX_PLAYERS; player++)
        {
            Transform row = canvas.GetChild(player);
            // The rows past the player count are switched off; EndgameMenu raises its buttons into
            // the room they leave.
            bool playing = player <= GameManager.GetNumPlayers();
            row.gameObject.SetActive(playing);
            if (!playing)
            {
                continue;
            }

            SetCell(row, 0, GameManager.GetPlayerName(player));
            for (int hole = 1; hole <= holes; hole++)
            {
                SetCell(row, hole, courseManager.GetThrowCount(hole, player).ToString());
            }
            SetCell(row, holes + 1, courseManager.GetScore(player).ToString());
        }
    }

    private void SetCell(Transform row, int cell, string text)
    {
        row.GetChild(cell).GetComponent<Text>().text = text;
    }
}
