/*
 * Follows one round on two clients. Filling the room leads to a reload that picks a killer, every
 * client agrees on the killer and on its disabled parts, and the master's 0 key ends the round
 * before the next one picks again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round, driven by PlayerManager on the master client.</summary>
public class RoundTests
{
    /// <summary>
    /// Null until some player in this world has an enabled Attack.
    /// </summary>
    static int? KillerView(World w) => Play.Killer(w)?.GetComponent<PhotonView>().viewID;

    [Fact]
    public void AFullRoomReloadsPicksAKillerAndEndsOnKeyZero()
    {
        World[] w = Play.Lobby(2);
        w[0].input.Type(2, "2");
        Play.Wait(1);
        w[0].input.Click("Create Lobby");
        Play.Wait(5);
        Assert.True(Play.Shows(w[0], "PLAYERS NEEDED: 1"));
        w[1].input.Click("Join Server");
        // A hundred frames after the join no killer exists yet, and two hundred more are enough
        // for one to be chosen.
        Play.Wait(100);
        Assert.Null(KillerView(w[0]));
        Play.Wait(200);

        World killer = Play.KillerClient(w), survivor = w.Single(c => c != killer);
        Assert.NotNull(KillerView(w[0]));
        Assert.Equal(KillerView(w[0]), KillerView(w[1]));
        Assert.Equal(2, w[1].Objects.Count(g => g.tag == "Player"));
        Assert.True(Play.Shows(killer, "YOU ARE THE KILLER"));
        Assert.False(Play.Shows(survivor, "YOU ARE THE KILLER"));
        Assert.Equal(new Vector3(0, 1.05f, 12), Play.Me(killer).transform.position);
        foreach (World c in w)
        {
            Assert.False(Play.Killer(c).GetComponent<Inventory>().enabled);
            Assert.False(Play.Killer(c).GetComponent<Sanity>().enabled);
            Assert.NotNull(Play.Killer(c).GetComponent<KillerVision>());
        }
        Assert.Equal(Color.gray, killer.ambientLight);
        Assert.True(Play.Shows(survivor, "PLAYERS ALIVE:     1"));

        // w[0] created the room. Its 0 key makes both clients show one escape, and client 2's
        // first screen line names the spawn camera.
        Play.Press(w[0], KeyCode.Alpha0, 1);
        Play.Wait(2);
        Assert.True(Play.Shows(w[0], "PLAYERS ESCAPED: 1"));
        Assert.True(Play.Shows(w[1], "PLAYERS ESCAPED: 1"));
        Assert.Contains("SpawnCamera", w[1].screen[0]);
        // Three hundred frames later there is a killer again, the same one on both clients.
        Play.Wait(300);
        Assert.NotNull(KillerView(w[0]));
        Assert.Equal(KillerView(w[0]), KillerView(w[1]));
    }
}
