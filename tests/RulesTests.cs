using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The round's rules that the jobs rest on: who may end it, when it ends, who may join.</summary>
public class RulesTests
{
    static bool InRoom(World w) => w.Run(() => PhotonNetwork.inRoom);

    [Fact]
    public void OnlyTheMasterEndsTheRoundAndNoSurvivorsEndItToo()
    {
        World[] w = Play.Round();
        Play.Press(w[1], KeyCode.Alpha0);
        Play.Wait(2);
        Assert.False(Play.Shows(w[1], "PLAYERS ESCAPED"));
        Assert.NotNull(Play.Me(w[1]));

        World k = Play.KillerClient(w), s = w.Single(c => c != k);
        Play.Press(s, KeyCode.P);
        Play.Wait(5);
        Assert.NotNull(Play.Me(s, "Ghost"));
        Play.Wait(300);
        Assert.Null(Play.Me(s, "Ghost"));
        Assert.NotNull(Play.Me(s));
        Assert.NotNull(Play.Killer(w[0]));
        Assert.Equal(Play.Killer(w[0]).GetComponent<PhotonView>().viewID, Play.Killer(w[1]).GetComponent<PhotonView>().viewID);
        // The level's own ambient light again: neither the ghost's nor the last killer's is kept.
        foreach (World c in w)
            Assert.Equal(Play.Me(c).GetComponent<Attack>().enabled ? Color.gray : new Color(0.2f, 0.2f, 0.2f), c.ambientLight);
    }

    [Fact]
    public void TheRoomIsClosedDuringTheRound()
    {
        World[] w = Play.Room(4, 3, 3);
        Play.Wait(300);
        Play.Press(w[2], KeyCode.Escape);
        Play.Wait(2);
        Assert.True(Play.Shows(w[3], "Box My Server 2/3"));
        w[3].input.Click("Join Server");
        Play.Wait(3);
        Assert.False(InRoom(w[3]));
        Assert.Equal(2, w[0].Run(() => PhotonNetwork.room.playerCount));
    }
}
