/*
 * The key-and-door objective chain is followed across several clients. A locked exit door refuses,
 * and the attic key on the attic door moves each connected client's ObjectiveLayout to EXIT_KEY. A
 * client joining afterward gets that same progress. The exit key then frees the exit door and
 * moves every client to ESCAPE. Further checks cover keys spawning into drawers for late joiners
 * and a crate's delayed removal, and one calls findNextObjective directly to pin the objective
 * order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Keys, the exit door and the objectives; ObjectiveLayout's order.</summary>
public class KeyTests
{
    [Fact]
    public void TheExitKeyUnlocksTheExitDoorForAll()
    {
        // The third client joins only later, through its Join Server click.
        World[] w = Play.Room(3, 5, 2);
        GameObject me = Play.Me(w[1]);
        Assert.True(Play.Shows(w[1], "[AtticKey]") && Play.Shows(w[1], "[MagnifyingGlass]"));

        Play.Stand(me, 10, -10);
        // The lines returned by Press are searched for the sound cue of that interaction.
        Assert.Contains("sound Door_Locked", Play.Press(w[1], KeyCode.E));
        Assert.True(Play.Shows(w[1], "Door locked!  Find the correct key. (colour 1, 0, 0)"));

        Play.Stand(me, 8, -10);
        Assert.Contains("sound Key_Pickup_Sound", Play.Press(w[1], KeyCode.E));
        Assert.True(Play.Shows(w[1], "Picked up: Attic Key (colour 0, 0.75, 1)"));
        Assert.True(Play.Shows(w[1], "[AtticDoor]") && Play.Shows(w[1], "[Lock]"));
        // The held attic key is also drawn as a 48x48 icon.
        Assert.True(Play.Shows(w[1], "DrawTexture (1210,465,48,48) [AtticKey]"));
        foreach (World c in w) Assert.Null(Play.Named(c, "AtticKey"));
        Play.Stand(me, 14, -10);
        Play.Press(w[1], KeyCode.E);
        Play.Wait(2);
        // Only the first two clients are connected here, so only they are checked.
        foreach (World c in w.Take(2))
        {
            Assert.True(Play.Shows(c, "Label (10,650,400,25) Attic door unlocked!"));
            Assert.Equal(ObjectiveLayout.ObjectiveType.EXIT_KEY, Play.Find<ObjectiveLayout>(c).currentObjective);
        }
        // Using the key on its door removes the Key component from the player.
        Assert.Null(me.GetComponent<Key>());
        w[2].input.Click("Join Server"); // a late joiner keeps the progress
        Play.Wait(4);
        foreach (World c in w) Assert.Equal(ObjectiveLayout.ObjectiveType.EXIT_KEY, Play.Find<ObjectiveLayout>(c).currentObjective);

        Play.Stand(me, 12, -10);
        Play.Press(w[1], KeyCode.E);
        Assert.True(Play.Shows(w[1], "Picked up: Exit Key"));
        Play.Stand(me, 10, -10);
        Assert.Contains("sound Door_Unlocked", Play.Press(w[1], KeyCode.E));
        Play.Wait(2);
        foreach (World c in w)
        {
            // Once unlocked, the exit door is no longer kinematic on any client, so physics moves
            // it.
            Assert.False(Play.Named(c, "ExitDoor").GetComponent<Rigidbody>().isKinematic);
            Assert.True(Play.Shows(c, "Label (10,650,400,25) Exit door unlocked!"));
            Assert.Equal(ObjectiveLayout.ObjectiveType.ESCAPE, Play.Find<ObjectiveLayout>(c).currentObjective);
            Assert.True(Play.Shows(c, "[Escape]"));
        }
        Assert.Null(me.GetComponent<Key>());
        Assert.False(Play.Shows(w[1], "[ExitKey]"));
    }

    [Fact]
    public void TheObjectiveManagerSpawnsKeysAndTheEnablerVolumeClearsTheWay()
    {
        World[] w = Play.Room(3, 5, 2);
        Play.Wait(30);
        Assert.NotNull(Play.Named(w[0], "Old Crate")); // until the removal delay of 5 s
        w[2].input.Click("Join Server"); // a late joiner gets the keys too
        // After 260 more frames, the late joiner must also see the keys and the opened route.
        Play.Wait(260);
        foreach (World c in w)
        {
            GameObject[] spawned = c.Objects.Where(g => g.name == "ObjectiveKey(Clone)").ToArray();
            // Exactly two key clones per client, each parented to a SpawnDrawer, so late joiners
            // get no extra copies.
            Assert.Equal(2, spawned.Length);
            Assert.All(spawned, k => Assert.Equal("SpawnDrawer", k.transform.parent.name));
            Assert.Equal("Usable", Play.Named(c, "Cellar Door").tag);
            Assert.Null(Play.Named(c, "Old Crate"));
        }
    }

    [Fact]
    public void ObjectivesFollowTheLayoutsOrder()
    {
        World[] w = Play.Room(1, 5);
        ObjectiveLayout layout = Play.Find<ObjectiveLayout>(w[0]);
        // ATTIC_KEY leads to ATTIC_DOOR and NO_OBJECTIVE leads to ATTIC_KEY. ESCAPE stays on
        // ESCAPE, and BASEMENT_KEY gives NO_OBJECTIVE.
        Assert.Equal(ObjectiveLayout.ObjectiveType.ATTIC_DOOR, layout.findNextObjective(ObjectiveLayout.ObjectiveType.ATTIC_KEY));
        Assert.Equal(ObjectiveLayout.ObjectiveType.ATTIC_KEY, layout.findNextObjective(ObjectiveLayout.ObjectiveType.NO_OBJECTIVE));
        Assert.Equal(ObjectiveLayout.ObjectiveType.ESCAPE, layout.findNextObjective(ObjectiveLayout.ObjectiveType.ESCAPE));
        Assert.Equal(ObjectiveLayout.ObjectiveType.NO_OBJECTIVE, layout.findNextObjective(ObjectiveLayout.ObjectiveType.BASEMENT_KEY));
    }
}
