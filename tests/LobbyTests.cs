using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void CreateLobbyLoadsTheLevelAndCreatesTheRoom()
    {
        World[] w = Example.Host.Start(1);
        Debug.output = System.IO.TextWriter.Null;
        Play.Wait(2);
        Assert.True(Play.Shows(w[0], "Label JoinedLobby"));
        w[0].input.Type(3, "A very long player name");
        w[0].input.Type(1, "Den");
        w[0].input.Type(2, "50");
        Play.Wait(1);
        Assert.True(Play.Shows(w[0], "TextField 3 A very long pla"));
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        Assert.Equal(1, w[0].loadedLevel);
        Assert.Equal("Den", PhotonNetworkRoom(w[0]).name);
        Assert.Equal(20, PhotonNetworkRoom(w[0]).maxPlayers);
    }

    static Room PhotonNetworkRoom(World w)
    {
        Room r = null;
        w.Run(() => r = PhotonNetwork.room);
        return r;
    }
}
