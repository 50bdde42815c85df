using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// What the job tests do as a player through the start: a fresh program, the names, a throw.
/// </summary>
internal static class Play
{
    /// <summary>
    /// A fresh start of the program, at the main menu.
    /// </summary>
    public static Host Start()
    {
        // The round state is static; a fresh program starts with a new round.
        typeof(CourseManager).GetField("newRound", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Host host = new Host();
        SceneManager.LoadScene("Main Menu");
        return host;
    }

    /// <summary>
    /// A fresh start, then the player count and each name typed in; Hole1 is loaded.
    /// </summary>
    public static Host Round(params string[] names)
    {
        Host host = Start();
        host.Run("players " + names.Length);
        foreach (string name in names)
        {
            for (int i = 0; i < Keyboard.MAX_LENGTH; i++)
            {
                host.Run("back");
            }
            host.Run("type " + name);
            host.Run("done");
        }
        return host;
    }

    /// <summary>
    /// The player in turn throws, and the disc hits what is named ("Terrain" or "Chains") at once.
    /// </summary>
    public static void Throw(Host host, string hit)
    {
        GameObject disc = host.Release(new Vector3(0, 0, 5), Vector3.zero);
        disc.SendMessage("OnCollisionEnter", new Collision(GameObject.Find(hit).GetComponent<Collider>()));
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " expected, was " + actual);
    }
}
