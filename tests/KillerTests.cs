/*
 * The killer role is checked across the clients of a round. A held attack hits a survivor in front
 * once for 50 HP, plays hurt feedback for the victim and slows the killer until it recovers. A
 * dead survivor leaves a ragdoll in its shirt colour and drops its key. It then goes on as a ghost
 * with its own movement, vision and a one-slot inventory. A kill is counted once and adds one
 * debuff. Watch gathers screen lines over many frames so brief effects can be asserted afterward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The killer's attack, death and the ghost.</summary>
public class KillerTests
{
    /// <summary>
    /// Appends every frame's screen lines, so a line shown for a single frame still appears in the
    /// result.
    /// </summary>
    static List<string> Watch(World w, int frames)
    {
        var seen = new List<string>();
        for (int i = 0; i < frames; i++) { Play.Wait(1); seen.AddRange(w.screen); }
        return seen;
    }

    [Fact]
    public void TheKillersChargedAttackHurtsThePlayerInFrontAndSlowsTheKiller()
    {
        World[] w = Play.Round();
        World k = Play.KillerClient(w), s = w.Single(c => c != k);
        GameObject victim = Play.Me(s);
        Play.Stand(victim, 0, 11, 0);
        Play.Wait(2);
        // Holding for 51 frames charges the swing. The killer's screen must open a GUI group at
        // the origin whose width starts with 12.
        k.input.Hold(KeyCode.Mouse0, 51);
        Play.Wait(10);
        Assert.Contains(k.screen, l => l.StartsWith("BeginGroup (0,0,12"));
        foreach (World c in w) Assert.True(Play.Killer(c).GetComponent<Animation>().IsPlaying("attack"));
        List<string> seen = Watch(s, 45);
        // The victim's own player and the killer client's copy must both read 50 HP.
        Assert.Equal(50, victim.GetComponent<HealthSystem>().HP);
        Assert.Equal(50, Play.Copy(k, s).GetComponent<HealthSystem>().HP);
        Assert.Contains("sound Hurt_Sound", seen);
        Assert.Contains("DrawTexture (0,0,1280,720) [HurtOverlay]", seen);
        // The first screen line lists the camera's effects, and the victim's shows grayscale at
        // 0.5.
        Assert.Contains("GrayscaleEffect 0.5", s.screen[0]);
        FirstPersonController fpc = Play.Me(k).GetComponent<FirstPersonController>();
        // The killer walks at 2.5 while slowed. After 130 frames it is back to 5 walking and 10
        // running.
        Assert.Equal(2.5f, fpc.GetWalkSpeed());
        Assert.True(Play.Shows(k, "Slowed"));
        Play.Wait(130);
        Assert.Equal(5f, fpc.GetWalkSpeed());
        Assert.Equal(10f, fpc.GetRunSpeed());
    }

    [Fact]
    public void ALaterSwingHitsOnceThoughTheButtonIsHeld()
    {
        World[] w = Play.Round();
        World k = Play.KillerClient(w), s = w.Single(c => c != k);
        // The first 55-frame swing lands on nobody. The second press is held for 80 frames, yet
        // the victim drops only to 50, so one swing gives one hit.
        Play.Press(k, KeyCode.Mouse0, 55); // a first swing at nobody
        Play.Wait(60);
        GameObject victim = Play.Me(s);
        Play.Stand(victim, 0, 11, 0);
        Play.Wait(2);
        Play.Press(k, KeyCode.Mouse0, 80);
        Play.Wait(2);
        Assert.Equal(50, victim.GetComponent<HealthSystem>().HP);
    }

    [Fact]
    public void ADeadSurvivorLeavesARagdollAndHauntsAsAGhost()
    {
        World[] w = Play.Round(3);
        // s is the first non-killer, so the third client stays a survivor and one player remains
        // alive.
        World k = Play.KillerClient(w), s = w.First(c => c != k);
        World master = w[0];
        Color shirt = Play.Me(s).GetComponent<PlayerInfo>().shirtColor;
        Play.Stand(Play.Me(s), 8, -10);
        Play.Press(s, KeyCode.E); // holds the attic key when it dies
        Play.Stand(Play.Me(s), 0, -6);
        Play.Press(s, KeyCode.P);
        Play.Wait(3);
        // The key the survivor held reappears as a key clone on every client.
        foreach (World c in w) Assert.NotNull(Play.Named(c, "key(Clone)"));
        foreach (World c in w)
        {
            GameObject ragdoll = Play.Named(c, "Ragdoll(Clone)");
            Assert.Equal(shirt, ragdoll.GetComponentInChildren<ColorChange>().GetComponent<Renderer>().materials[1].color);
            Assert.NotNull(Play.Copy(c, s, "Ghost"));
            Assert.True(Play.Shows(c, "PLAYERS ALIVE:     1"));
        }
        GameObject ghost = Play.Me(s, "Ghost");
        // The ghost's view uses GhostCamera, one inventory slot and dim ambient light. It sees
        // outlined door, key and killer through a transparent ghost wall.
        Assert.Contains("GhostCamera", s.screen[0]);
        Assert.Single(s.screen, l => l.Contains("[Slot]"));
        Assert.Equal(new Color(0.15f, 0.15f, 0.15f, 1), s.ambientLight);
        Assert.Equal("Outlined/Silhouetted Diffuse", Play.Named(s, "ExitDoor").GetComponent<Renderer>().material.shader.name);
        Assert.Equal("Key_Outline", Play.Named(s, "ExitKey").GetComponentInChildren<Renderer>().material.name);
        Assert.Equal("Killer_Outline", Play.Killer(s).GetComponent<Renderer>().material.name);
        Assert.Equal("GhostWall_Transparent", Play.Named(s, "Ghost Wall").GetComponent<Renderer>().material.name);

        GameObject killerOnMaster = Play.Killer(master);
        // Checked on the master client, the kill adds the debuff, halves walking speed to 2.5 and
        // sets numberOfKills to 1.
        Assert.NotNull(killerOnMaster.GetComponent<Just_Killed_Debuff>());
        Assert.Equal(2.5f, killerOnMaster.GetComponent<FirstPersonController>().GetWalkSpeed());
        Assert.Equal(1, killerOnMaster.GetComponent<Attack>().numberOfKills);

        Play.Wait(10);
        ghost.transform.position = new Vector3(0, ghost.transform.position.y, -3.7f);
        Play.Press(s, KeyCode.W);
        // One W press moves the ghost less than 0.1. After three more, the ghost must be between
        // -2.8 and -2.6, a window that catches speed building up per step.
        Assert.InRange(ghost.transform.position.z, -3.7f, -3.6f);
        Play.Press(s, KeyCode.W, 3);
        Assert.InRange(ghost.transform.position.z, -2.8f, -2.6f); // 15 a second, not faster each step
        // Mouse X of 9 in one frame turns the ghost to 45 degrees, a factor of 5.
        s.input.SetAxis("Mouse X", 9, 1);
        Play.Wait(1);
        Assert.Equal(45f, ghost.transform.eulerAngles.y, 1);
        float ground = ghost.transform.position.y;
        // Lifted 3 units, the ghost settles back to the same height within 60 frames. Only Space
        // then raises it.
        ghost.transform.position += Vector3.up * 3; // off a ledge, no jump
        Play.Wait(60);
        Assert.Equal(ground, ghost.transform.position.y, 1);
        Play.Press(s, KeyCode.Space);
        Play.Wait(3);
        Assert.True(ghost.transform.position.y > ground + 0.05f);
        // Right click spawns a glowing orb on every client, and all of them are gone within 500
        // frames.
        Play.Press(s, KeyCode.Mouse1);
        foreach (World c in w) Assert.NotNull(Play.Named(c, "GlowingOrb(Clone)"));
        Play.Wait(500);
        foreach (World c in w) Assert.Null(Play.Named(c, "GlowingOrb(Clone)"));

        Play.Stand(ghost, 0, -10);
        Play.Press(s, KeyCode.E);
        Play.Stand(ghost, -4, -10);
        Play.Press(s, KeyCode.E);
        // Of the two pickups only the bottle is kept and the ball stays in the world, because the
        // ghost holds one item.
        Assert.Equal(1, ghost.GetComponent<Inventory>().count);
        Assert.NotNull(Play.Named(s, "Ball"));
        Play.Press(s, KeyCode.Mouse0);
        Play.Wait(5);
        foreach (World c in w) Assert.True(Play.Named(c, "Bottle(Clone)").transform.position.z > -8.5f);

        // After 760 more frames the debuff is removed and the killer's speeds are 5 and 10 again.
        Play.Wait(760);
        Assert.Null(killerOnMaster.GetComponent<Just_Killed_Debuff>());
        Assert.Equal(5f, killerOnMaster.GetComponent<FirstPersonController>().GetWalkSpeed());
        Assert.Equal(10f, killerOnMaster.GetComponent<FirstPersonController>().GetRunSpeed());
    }

    [Fact]
    public void AKillByTheAttackCountsOnceAndTheKillerEndsAtItsOwnSpeed()
    {
        World[] w;
        int seed = 0;
        // Reseeds Unity's Random with a rising seed and rebuilds the round until the killer is
        // client 0.
        do { Random.InitState(seed++); w = Play.Round(3); } while (Play.KillerClient(w) != w[0]); // the master as the killer
        World k = w[0], s = w[1];
        Play.Stand(Play.Me(s), 0, 11, 180);
        Play.Wait(2);
        Play.Press(k, KeyCode.Mouse0, 51);
        Play.Wait(5);
        Assert.NotNull(Play.Me(s, "Ghost"));
        GameObject killer = Play.Me(k);
        Assert.Equal(1, killer.GetComponent<Attack>().numberOfKills);
        // Exactly one debuff and one "Tainted" line, so the kill is not applied twice.
        Assert.Single(killer.GetComponents<Just_Killed_Debuff>());
        Assert.Single(k.screen, l => l.Contains("Tainted"));
        Assert.True(Play.Shows(k, "Slowed"));
        // After 1300 frames Tainted is gone and full speed is back.
        Play.Wait(1300);
        Assert.False(Play.Shows(k, "Tainted"));
        Assert.Equal(5f, killer.GetComponent<FirstPersonController>().GetWalkSpeed());
        Assert.Equal(10f, killer.GetComponent<FirstPersonController>().GetRunSpeed());
    }
}
