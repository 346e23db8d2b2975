/*
 * The knife present in a two-player round and the sanity mechanic are tested. With the player
 * tagged Ghost, Interact leaves the inventory empty. A normal pickup stores "Knife" and leaves no
 * kinematic knife on any client, and throwing it at the killer ends the round everywhere. Standing
 * far from others drains sanity until an Insanity_Debuff adds blur, a vortex and halved speeds,
 * and moving near the killer clears it.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The knife of the last survivor; sanity.</summary>
public class KnifeSanityTests
{
    [Fact]
    public void TheLastSurvivorsKnifeMurdersTheKiller()
    {
        World[] w = Play.Round();
        World k = Play.KillerClient(w), s = w.Single(c => c != k);
        foreach (World c in w) Assert.NotNull(Play.Named(c, "Knife(Clone)"));
        GameObject me = Play.Me(s);
        Throwable knife = Play.Named(s, "Knife(Clone)").GetComponent<Throwable>();
        // The tag is Ghost only around the direct Interact call and is set back to Player before
        // the real pickup.
        me.tag = "Ghost";
        s.Run(() => knife.Interact(me));
        me.tag = "Player";
        Play.Wait(2);
        Assert.Null(me.GetComponent<Inventory>().GetObjectInInventory());

        Play.Stand(me, 0, -1.5f);
        Play.Press(s, KeyCode.E);
        Play.Wait(2);
        Assert.Equal("Knife", me.GetComponent<Inventory>().GetObjectInInventory());
        // A knife clone may remain on a client only if it is no longer kinematic.
        foreach (World c in w) Assert.Null(Play.Named(c, "Knife(Clone)") is GameObject g && g.GetComponent<Rigidbody>().isKinematic ? g : null);

        Play.Stand(me, 0, 9);
        Play.Wait(2);
        Play.Press(s, KeyCode.Mouse0);
        Play.Wait(30);
        foreach (World c in w) Assert.True(Play.Shows(c, "KILLER WAS MURDERED!"));
    }

    [Fact]
    public void SanityDrainsAloneDrivesInsanityAndRefillsNearOthers()
    {
        World[] w = Play.Round();
        World k = Play.KillerClient(w), s = w.Single(c => c != k);
        GameObject me = Play.Me(s);
        Play.Stand(Play.Me(k), 18, 18, 180);
        Play.Stand(me, -18, -18);
        // No debuff at 370 frames apart, but present by 380, so the threshold lies between them.
        Play.Wait(370);
        Assert.Null(me.GetComponent<Insanity_Debuff>());
        Play.Wait(10);
        Assert.NotNull(me.GetComponent<Insanity_Debuff>());
        Assert.True(Play.Shows(s, "FIND A TEAMMATE"));
        Assert.True(Play.Shows(s, "Label (10,330,200,30) Insane"));
        Assert.Contains("| MotionBlur ", s.screen[0]);
        Assert.Contains("| VortexEffect ", s.screen[0]);
        float early = me.GetComponentInChildren<MotionBlur>().blurAmount;
        Play.Wait(130);
        // Blur keeps growing for as long as the debuff lasts.
        Assert.True(me.GetComponentInChildren<MotionBlur>().blurAmount > early);
        FirstPersonController fpc = me.GetComponent<FirstPersonController>();
        Assert.Equal(2.5f, fpc.GetWalkSpeed());
        Assert.Equal(5f, fpc.GetRunSpeed());

        Play.Stand(me, 18, -5);
        Play.Wait(3);
        // At (18,-5) the survivor is near the killer at (18,18) and looking at it on every client.
        // Staying close then clears the debuff within 130 frames.
        foreach (World c in w) Assert.True(Play.Killer(c).GetComponent<Attack>().isLookedAt);
        Play.Wait(130);
        Assert.Null(me.GetComponent<Insanity_Debuff>());
        Assert.DoesNotContain("MotionBlur", s.screen[0]);
        Assert.False(Play.Shows(s, "FIND A TEAMMATE"));
        Assert.Equal(5f, fpc.GetWalkSpeed());
        Assert.Equal(10f, fpc.GetRunSpeed());
    }
}
