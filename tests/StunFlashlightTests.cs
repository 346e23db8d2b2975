/*
 * Checks two items on two clients. A thrown item stuns the other player, who cannot move until the
 * debuff is removed. A flashlight is refused to a Ghost-tagged player and can be taken only once,
 * and its on/off state and position are mirrored on every client's copy of the owner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A thrown item stuns another player; the flashlight.</summary>
public class StunFlashlightTests
{
    [Fact]
    public void AThrownItemStunsTheOtherPlayerForTwoAndAHalfSeconds()
    {
        World[] w = Play.Room(2, 5);
        GameObject thrower = Play.Me(w[0]), target = Play.Me(w[1]);
        // The target walks at a lying item first, to show that only a thrown one stuns.
        Play.Stand(target, 0, -8);
        Play.Press(w[1], KeyCode.W, 15);
        Assert.Null(target.GetComponent<Stun_Debuff>()); // a lying bottle stuns nobody
        Play.Stand(thrower, 0, -10);
        // The thrower picks up with E from (0, -10), and the target is then placed two units ahead
        // in its path.
        Play.Press(w[0], KeyCode.E);
        Play.Stand(target, 0, -6);
        Play.Wait(2);
        Play.Press(w[0], KeyCode.Mouse0);
        Play.Wait(15);
        Assert.NotNull(target.GetComponent<Stun_Debuff>());
        Assert.True(Play.Shows(w[1], "DrawTexture (0,0,1280,720) [Stun_Screen_Texture]"));
        // The stunned client draws a full-screen stun texture and a countdown label starting with
        // 2.
        Assert.Contains(w[1].screen, l => l.Contains("Stunned 2."));
        Play.Wait(1);
        w[1].input.Hold(KeyCode.W, 20);
        Play.Wait(20);
        // Twenty frames of W leave the stunned target exactly where it was placed.
        Assert.Equal(-6f, target.transform.position.z, 3);
        Play.Wait(110);
        Assert.Null(target.GetComponent<Stun_Debuff>());
        Assert.DoesNotContain(w[1].screen, l => l.Contains("Stunned"));
        w[1].input.Hold(KeyCode.W, 10);
        Play.Wait(10);
        // Once the debuff and label are gone, the same key moves the target forward again.
        Assert.True(target.transform.position.z > -6f);
    }

    [Fact]
    public void TheFlashlightIsPickedUpOnceAndTogglesOnAllClients()
    {
        World[] w = Play.Room(2, 5);
        GameObject me = Play.Me(w[1]);
        Flashlight_Pickup pickup = Play.Find<Flashlight_Pickup>(w[1]);
        // While tagged Ghost the player gets no flashlight from Interact, and the tag is restored
        // afterwards.
        me.tag = "Ghost";
        w[1].Run(() => pickup.Interact(me));
        me.tag = "Player";
        Assert.Null(me.GetComponent<Flashlight>());

        Play.Stand(me, -2, -10);
        Play.Press(w[1], KeyCode.E);
        Assert.True(Play.Shows(w[1], "Picked up...flashlight"));
        Assert.True(Play.Shows(w[1], "[Flashlight]"));
        foreach (World c in w)
        {
            // The pickup gives each client's copy of this player a Flashlight and removes the
            // pickup object everywhere.
            Assert.NotNull(Play.Copy(c, w[1]).GetComponent<Flashlight>());
            Assert.Null(Play.Named(c, "FlashlightPickup"));
        }
        w[1].Run(() => pickup.Interact(me));
        Play.Wait(1);
        Assert.True(Play.Shows(w[1], "You already have a flashlight! (colour 1, 0, 0)"));

        Play.Press(w[1], KeyCode.F);
        foreach (World c in w) Assert.True(Play.Copy(c, w[1]).GetComponentInChildren<Light>().enabled);
        w[1].input.Hold(KeyCode.D, 10);
        Play.Wait(12);
        // After strafing, the light sits at the camera's position, both locally and on client 1's
        // copy.
        Vector3 cam = me.GetComponentInChildren<Camera>().transform.position;
        Assert.Equal(cam, me.GetComponentInChildren<Light>().transform.position);
        Assert.Equal(cam, Play.Copy(w[0], w[1]).GetComponentInChildren<Light>().transform.position);
        Play.Press(w[1], KeyCode.F);
        foreach (World c in w) Assert.False(Play.Copy(c, w[1]).GetComponentInChildren<Light>().enabled);
    }
}
