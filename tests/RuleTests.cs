/*
 * Exercises the rules the job tests depend on through full play. Each test starts a fresh round
 * with Play.Round and takes the disc in play from Host. It then sets the disc's rigidbody, the
 * hand's grip and hover state, or DiscMechanics fields directly. Where the behaviour spans frames,
 * it steps them with host.Frame before asserting.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;
using Xunit;

/// <summary>
/// The rules the jobs rest on: naming the winner, landing, releasing and catching a disc.
/// </summary>
public class RuleTests
{
    [Fact]
    public void TieGoesToTheLowerPlayerAndNumbersOutOfRangeNameNobody()
    {
        Play.Round("ann", "bob");
        // No throw is made, so the winner is read for the round as it starts, and the first-named
        // player is expected.
        Assert.Equal("ann", Play.Find<CourseManager>("CourseManager").GetWinningPlayer());
        // With two players, 0 and 3 fall on either side of the numbers that name someone, and both
        // give the empty string.
        Assert.Equal("", GameManager.GetPlayerName(0));
        Assert.Equal("", GameManager.GetPlayerName(3));
    }

    [Fact]
    public void LandingMovesTheDisc20CentimetresOnAlongItsHorizontalTravel()
    {
        Play.Round("ann");
        GameObject disc = Host.DiscInPlay();
        // The vertical part counts for nothing: (3, 0, 4) has length 5, so 20 cm along it is
        // (0.12, 0, 0.16), which the assertion expects at a height of 1.
        disc.GetComponent<Rigidbody>().velocity = new Vector3(3, -5, 4);
        disc.SendMessage("OnCollisionEnter", new Collision(Terrain.activeTerrain.GetComponent<Collider>()));
        Play.Near(new Vector3(0.12f, 1, 0.16f), disc.transform.position);
    }

    [Theory]
    [InlineData(DiscMechanics.ReleaseStyle.NoChange, 2f)]
    [InlineData(DiscMechanics.ReleaseStyle.ShortEstimation, 5.5f)]
    [InlineData(DiscMechanics.ReleaseStyle.AdvancedEstimation, 8.8f)]
    public void EachReleaseStyleTakesItsOwnVelocity(DiscMechanics.ReleaseStyle style, float speed)
    {
        // The disc moves at 2 m/s; the hand is tracked at 8 then 2 m/s while it carries the disc
        // 10 cm in the one frame between grab and release.
        Host host = Play.Round("ann");
        GameObject disc = Host.DiscInPlay();
        // The style is set before the grab so that it governs this release.
        disc.GetComponent<DiscMechanics>().releaseVelocityStyle = style;
        Rigidbody body = disc.GetComponent<Rigidbody>();
        body.velocity = new Vector3(0, 0, 2);
        Hand hand = Play.Find<Hand>("Hand");
        hand.hoveringInteractable = disc.GetComponent<Interactable>();
        hand.grip = true;
        hand.trackedVelocity = new Vector3(0, 0, 8);
        // This first frame makes the grab, with the hand tracked at 8 m/s.
        host.Frame();
        hand.transform.position += new Vector3(0, 0, 0.1f);
        hand.grip = false;
        hand.trackedVelocity = new Vector3(0, 0, 2);
        // This second frame makes the release, after the hand has carried the disc 10 cm at a
        // tracked 2 m/s.
        host.Frame();
        Play.Near(new Vector3(0, 0, speed), body.velocity);
    }

    [Fact]
    public void AttachEaseInCarriesTheDiscIntoTheHand()
    {
        Host host = Play.Round("ann");
        GameObject disc = Host.DiscInPlay();
        DiscMechanics mechanics = disc.GetComponent<DiscMechanics>();
        mechanics.attachEaseIn = true;
        Hand hand = Play.Find<Hand>("Hand");
        float start = (hand.transform.position - disc.transform.position).magnitude;
        hand.hoveringInteractable = disc.GetComponent<Interactable>();
        hand.grip = true;
        host.Frame();
        host.Frame();
        // Part way after one frame of the 0.15 s ease-in, in the hand once it is over.
        float left = (hand.transform.position - disc.transform.position).magnitude;
        Assert.InRange(left, 0.01f, start - 0.01f);
        // These eight more frames carry the disc past the end of the ease-in.
        for (int frame = 0; frame < 8; frame++)
        {
            host.Frame();
        }
        Assert.True(mechanics.snapAttachEaseInCompleted);
        Assert.InRange((hand.transform.position - disc.transform.position).magnitude, 0, 0.01f);
    }

    [Fact]
    public void GrippingHandCatchesAFlyingDiscFromTheThresholdOn()
    {
        Play.Round("ann");
        GameObject disc = Host.DiscInPlay();
        disc.GetComponent<DiscMechanics>().catchingSpeedThreshold = 5;
        Hand hand = Play.Find<Hand>("Hand");
        hand.grip = true;
        // At 4.9 the disc is just under the threshold of 5, so the hover must not attach it.
        disc.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 4.9f);
        hand.hoveringInteractable = disc.GetComponent<Interactable>();
        Assert.Null(hand.currentAttachedObject);
        // Clearing the hover lets the next assignment count as a new hover.
        hand.hoveringInteractable = null;
        disc.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        // At exactly 5 the disc is caught, so the threshold itself counts as fast enough.
        hand.hoveringInteractable = disc.GetComponent<Interactable>();
        Assert.Same(disc, hand.currentAttachedObject);
    }
}
