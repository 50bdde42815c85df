using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu actions, on the "GameManager" object; the keyboard's Done starts the round through it.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public void PlayHole(int hole)
    {
        // Scene names follow the pattern Hole1, Hole2 and so on.
        SceneManager.LoadScene("Hole" + hole);
    }
}
