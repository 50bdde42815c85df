/*
 * Plays the game through its jobs from start to end: each test starts a game with Play.Start or
 * Play.Round, drives it with the host's text commands or Play.Throw, and checks the loaded scene,
 * the UI texts, the disc in play and the scores. Objects are looked up by name with
 * GameObject.Find, which finds only active objects of the loaded scene, so a null result means the
 * object is switched off or gone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;
using Xunit;

/// <summary>
/// One test a job, played through the start's scenes and commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Looked up on each call rather than kept, because after a scene change the old scene's
    /// objects are no longer found.
    /// </summary>
    private static CourseManager Course()
    {
        return Play.Find<CourseManager>("CourseManager");
    }

    [Fact]
    public void KeyboardNamesEachPlayerAndTheLastDoneStartsHole1()
    {
        Host host = Play.Start();
        host.Run("players 2");
        Text display = Play.Find<Text>("NameDisplay");
        Assert.Equal("Player 1", display.text);
        // Pressing back once for each letter the keyboard can hold clears the default name,
        // whatever its length.
        for (int i = 0; i < Keyboard.MAX_LENGTH; i++)
        {
            host.Run("back");
        }
        host.Run("shift");
        // Upper is the capitals layout; it shows while shift is on and is gone again after one
        // letter.
        Assert.NotNull(GameObject.Find("Upper"));
        host.Run("type annabelle");
        // Shift gives one capital; the ninth letter is ignored.
        Assert.Equal("Annabell", display.text);
        Assert.Null(GameObject.Find("Upper"));
        // Back removes the eighth letter, so the saved name is Annabel; player 2 presses done
        // without typing and keeps the default name.
        host.Run("back");
        host.Run("done");
        Assert.Equal("Player 2", display.text);
        host.Run("done");

        Assert.Equal("Hole1", SceneManager.GetActiveScene().name);
        Assert.Equal("Annabel", GameManager.GetPlayerName(1));
        Assert.Equal("Player 2", GameManager.GetPlayerName(2));
    }

    [Fact]
    public void HoleStartsWithTheFirstDiscOnTheTeeAndTheIndicatorSet()
    {
        Play.Round("ann", "bob");
        Assert.Equal("Disc 1", Host.DiscInPlay().name);
        // Every hole's tee puts the first disc at (0, 1, 0).
        Assert.Equal(new Vector3(0, 1, 0), Host.DiscInPlay().transform.position);
        Assert.Null(GameObject.Find("Disc 2"));
        Assert.Equal("40m", Play.Find<Text>("Distance").text);
        Assert.Equal("Throw 1", Play.Find<Text>("Throws").text);
        Assert.Equal(0, Course().GetScore(2));
    }

    [Fact]
    public void HandThrowHandsOnScaledVelocityAndOnlyTheYawSpin()
    {
        Host host = Play.Round("ann");
        // The velocity comes back scaled by 1.1 on each axis, (1, 2, 10) to (1.1, 2.2, 11); of the
        // spin (3, 5, 4) the flight model keeps only the y part, 5, and the rigidbody gets no
        // spin.
        GameObject disc = host.Release(new Vector3(1, 2, 10), new Vector3(3, 5, 4));
        Rigidbody body = disc.GetComponent<Rigidbody>();

        Play.Near(new Vector3(1.1f, 2.2f, 11), body.velocity);
        Assert.Equal(new Vector3(0, 5, 0), disc.GetComponent<FlightMechanics>().GetAngularVelocity());
        Assert.Equal(Vector3.zero, body.angularVelocity);
        Assert.Equal(1, disc.GetComponent<DiscMechanics>().GetThrowCount());
        Assert.True(disc.GetComponent<TrailRenderer>().enabled);
        Assert.False(body.isKinematic);
    }

    [Fact]
    public void LandedDiscRestsAboveTheGroundAndTheTurnPassesOn()
    {
        Host host = Play.Round("ann", "bob");
        GameObject ann = Host.DiscInPlay();
        host.Run("throw 0 0 12 10");

        Assert.True(ann.transform.position.z > 20);
        // A landed disc rests at a height of 1, stands still and has its trail switched off.
        Assert.Equal(1f, ann.transform.position.y, 4);
        Assert.Equal(Vector3.zero, ann.GetComponent<Rigidbody>().velocity);
        Assert.False(ann.GetComponent<TrailRenderer>().enabled);
        Assert.Equal("Disc 2", Host.DiscInPlay().name);
        Assert.Equal(new Vector3(0, 1, 0), Host.DiscInPlay().transform.position);

        host.Run("throw 0 0 11 10");
        // Ann's turn again: she stands half a metre behind her disc, away from the cage.
        Assert.Same(ann, Host.DiscInPlay());
        Vector3 player = GameObject.Find("Player").transform.position;
        // The player stands at ground height, y = 0, behind the disc along z.
        Play.Near(new Vector3(ann.transform.position.x, 0, ann.transform.position.z - 0.5f), player);
        Assert.Equal("4m", Play.Find<Text>("Distance").text);
        Assert.Equal("Throw 2", Play.Find<Text>("Throws").text);

        // Thrown straight up, with no horizontal travel, the disc still comes down and hands on.
        host.Run("throw 0 5 0 10");
        Assert.Equal("Disc 2", Host.DiscInPlay().name);
    }

    [Fact]
    public void SpaceTestThrowFliesTheDiscUntilItLands()
    {
        Host host = Play.Round("ann", "bob");
        GameObject ann = Host.DiscInPlay();
        host.Run("space");
        Assert.True(ann.transform.position.z > 20);
        Assert.Equal(1f, ann.transform.position.y, 4);
        Assert.Equal("Disc 2", Host.DiscInPlay().name);
    }

    [Fact]
    public void HoledDiscsScoreAgainstParAndTheRoundMovesOnToTheEndPanel()
    {
        Host host = Play.Round("ann", "bob");
        host.Run("throw 0 0 12 10");
        host.Run("throw 0 0 12 10");
        host.Run("throw 0 0.5 8 10");

        // Ann holed out in two on the par 6; Bob, who landed once, still plays Hole1.
        Assert.Equal(2, Course().GetThrowCount(1, 1));
        // Two throws against a par of 6 give a score of 2 - 6 = -4.
        Assert.Equal(-4, Course().GetScore(1));
        Assert.Equal("Hole1", SceneManager.GetActiveScene().name);
        Assert.Equal("Disc 2", Host.DiscInPlay().name);
        // Bob's second throw goes into the chains, so every player has holed out and Hole2 loads;
        // two throws give Bob -4 as well.
        Play.Throw(host, "Chains");
        Assert.Equal("Hole2", SceneManager.GetActiveScene().name);
        Assert.Equal(-4, Course().GetScore(2));

        // Each throw here holes out in one: two players on Hole2 and two on Hole3 make four
        // throws, and the end panel opens in Hole3 without a new scene.
        for (int disc = 0; disc < 4; disc++)
        {
            Play.Throw(host, "Chains");
        }
        Assert.Equal("Hole3", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("EndgameMenu"));
    }

    [Fact]
    public void TriggerTogglesThePauseMenuInFrontOfThePlayer()
    {
        Host host = Play.Round("ann", "bob");
        // The first trigger press opens the pause menu and the laser pointer and hides the
        // indicator; the second press reverses all three.
        host.Run("trigger");
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.NotNull(GameObject.Find("LaserPointer"));
        Assert.Null(GameObject.Find("Indicator"));
        Play.Near(new Vector3(0, 1.7f, 1.5f), GameObject.Find("CourseMenu").transform.position);
        host.Run("trigger");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Null(GameObject.Find("LaserPointer"));
        Assert.NotNull(GameObject.Find("Indicator"));

        host.Run("throw 0 0 12 10");
        // Replay restarts the hole: the disc is back on the tee and the throw count is back to 1.
        host.Run("click CourseMenu Replay");
        Assert.Equal("Hole1", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(0, 1, 0), Host.DiscInPlay().transform.position);
        Assert.Equal("Throw 1", Play.Find<Text>("Throws").text);

        // Ann holes out in one, the hole is replayed and she takes two: only the replay counts.
        Play.Throw(host, "Chains");
        host.Run("click CourseMenu Replay");
        Play.Throw(host, "Terrain");
        Play.Throw(host, "Terrain");
        Play.Throw(host, "Chains");
        Assert.Equal(-4, Course().GetScore(1));
        host.Run("click CourseMenu QuitGame");
        // QuitGame ends the game through the host instead of through a scene.
        Assert.True(host.quit);
    }

    [Fact]
    public void EndPanelShowsTheWinnerAndTheFilledScoreboard()
    {
        Host host = Play.Round("ann", "bob");
        // The pars are 6, 7 and 4, so 17 in total: Ann's 6 throws give 6 - 17 = -11, and Bob's 3
        // throws give 3 - 17 = -14.
        for (int hole = 1; hole <= 3; hole++)
        {
            // Ann lands and holes out in two; Bob holes out in one.
            Play.Throw(host, "Terrain");
            Play.Throw(host, "Chains");
            Play.Throw(host, "Chains");
        }

        Assert.Equal("bob Wins!", Play.Find<Text>("Title").text);
        Assert.Equal("7", Play.Find<Text>("Par Hole 2").text);
        Assert.Equal("ann", Play.Find<Text>("Player 1 Name").text);
        Assert.Equal("2", Play.Find<Text>("Player 1 Hole 3").text);
        Assert.Equal("-11", Play.Find<Text>("Player 1 Score").text);
        Assert.Equal("-14", Play.Find<Text>("Player 2 Score").text);
        // With two players the scoreboard has no row for a third one.
        Assert.Null(GameObject.Find("Player 3"));
        Assert.Equal("EndgameMenu", GameObject.Find("ScoreboardCanvas").transform.parent.name);
        Assert.Equal(-100f, GameObject.Find("Buttons").transform.localPosition.y);

        // Play again starts a new round, with no score carried over.
        host.Run("click EndgameMenu PlayAgain");
        // Play again restarts at Hole1 with every score back at 0.
        Assert.Equal("Hole1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Course().GetScore(1));
        Assert.Equal(0, Course().GetScore(2));
    }
}
