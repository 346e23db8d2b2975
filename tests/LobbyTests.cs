/*
 * The lobby is driven through simulated text fields and buttons: field 1 is the room name, 2 the
 * player cap and 3 the player name. Create Lobby loads level 1 and sets the room's name, max
 * players and custom "n" property. Caps are clamped, an empty name creates nothing, and level
 * selection wraps. A second client lists and joins the room. Players spawn at fixed points, named
 * and shirt-coloured alike on all clients.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The lobby, joining a room and spawning.</summary>
public class LobbyTests
{
    /// <summary>
    /// Reads PhotonNetwork.room inside the world's Run, so the value is that client's. It stays
    /// null when the client is in no room.
    /// </summary>
    static Room RoomOf(World w)
    {
        Room r = null;
        w.Run(() => r = PhotonNetwork.room);
        return r;
    }

    [Fact]
    public void CreateLobbyLoadsTheLevelAndCreatesTheRoom()
    {
        World[] w = Play.Lobby(1);
        Assert.True(Play.Shows(w[0], "Label JoinedLobby"));
        w[0].input.Type(3, "A very long player name");
        w[0].input.Type(1, "Den");
        w[0].input.Type(2, "7");
        Play.Wait(1);
        // The name field keeps only its first 15 characters, "A very long pla".
        Assert.True(Play.Shows(w[0], "TextField 3 A very long pla"));
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        Assert.Equal(1, w[0].loadedLevel);
        Assert.Equal("Den", RoomOf(w[0]).name);
        Assert.Equal(7, RoomOf(w[0]).maxPlayers);
        // The custom property "n" repeats the cap of 7.
        Assert.Equal(7, (int)RoomOf(w[0]).customProperties["n"]);
    }

    [Theory]
    [InlineData("50", 20)]
    [InlineData("ab", 1)]
    [InlineData("", 1)]
    public void MaxPlayersAreClampedFrom1To20(string typed, int cap)
    {
        World[] w = Play.Lobby(1);
        w[0].input.Type(2, typed);
        Play.Wait(1);
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        Assert.Equal(cap, RoomOf(w[0]).maxPlayers);
    }

    [Fact]
    public void AnEmptyRoomNameCreatesNothing()
    {
        World[] w = Play.Lobby(1);
        w[0].input.Type(1, "");
        Play.Wait(1);
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        Assert.Equal(0, w[0].loadedLevel);
        Assert.Null(RoomOf(w[0]));
    }

    [Theory]
    [InlineData(">")]
    [InlineData("<")]
    public void LevelSelectionWrapsWithinThePlayableLevels(string button)
    {
        World[] w = Play.Lobby(1);
        w[0].input.Click(button);
        Play.Wait(2);
        // One click in either direction from the start still shows level 1.
        Assert.True(Play.Shows(w[0], "Label Selected Level: 1"));
    }

    [Fact]
    public void ASecondClientListsTheRoomAndJoinsItsLevel()
    {
        World[] w = Play.Lobby(2);
        w[0].input.Type(1, "Den");
        w[0].input.Type(2, "3");
        Play.Wait(1);
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        // The listing shows the room name and occupancy 1 of 3.
        Assert.True(Play.Shows(w[1], "Box Den 1/3"));
        w[1].input.Click("Join Server");
        Play.Wait(3);
        Assert.Equal(1, w[1].loadedLevel);
        Assert.Same(RoomOf(w[0]), RoomOf(w[1]));
        Assert.Equal(2, RoomOf(w[0]).playerCount);
    }

    [Fact]
    public void JoiningPlayersSpawnNamedAndColouredOnAllClients()
    {
        World[] w = Play.Room(6, 20, 5);
        GameObject p1 = Play.Me(w[0]), p2 = Play.Me(w[1]);
        w[5].input.Type(3, "P6");
        Play.Wait(1);
        w[5].input.Click("Join Server");
        for (int frame = 0; frame < 3; frame++) // the late joiner's copies carry their owners' names from the start
        {
            Play.Wait(1);
            GameObject copy = Play.Copy(w[5], w[0]);
            if (copy != null) Assert.Equal("P1", copy.GetComponent<PlayerInfo>().PlayerName);
        }
        // Spawn points run along z -10 at height 1.05, starting at x -10 and stepping by 4. The
        // sixth player lands at -10 + 4 × 5 = 10.
        Assert.Equal(new Vector3(-10, 1.05f, -10), p1.transform.position);
        Assert.Equal(new Vector3(-6, 1.05f, -10), p2.transform.position);
        Assert.Equal(new Vector3(10, 1.05f, -10), Play.Me(w[5]).transform.position);
        // Only the owner has its camera, Controller and FirstPersonController enabled. Copies on
        // other clients keep the camera off.
        Assert.True(p2.GetComponentInChildren<Camera>().enabled);
        Assert.True(p2.GetComponent<Controller>().enabled);
        Assert.True(p2.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled);
        Assert.False(Play.Copy(w[0], w[1]).GetComponentInChildren<Camera>().enabled);
        foreach (World client in w)
        {
            Assert.Equal("P1", Play.Copy(client, w[0]).GetComponent<PlayerInfo>().PlayerName);
            Assert.Equal("P2", Play.Copy(client, w[1]).GetComponent<PlayerInfo>().PlayerName);
            Color shirt = Play.Copy(client, w[1]).GetComponent<PlayerInfo>().shirtColor;
            Assert.Equal(shirt, Play.Copy(client, w[1]).GetComponentInChildren<ColorChange>().GetComponent<Renderer>().materials[1].color);
            Assert.True(Play.Shows(client, "PLAYERS ALIVE:     6"));
        }
        // The two players get different shirt colours.
        Assert.NotEqual(Play.Copy(w[0], w[1]).GetComponent<PlayerInfo>().shirtColor, Play.Copy(w[0], w[0]).GetComponent<PlayerInfo>().shirtColor);
        // Each client holds exactly one PlayerManager.
        Assert.Single(w[0].Objects, g => g.tag == "PlayerManager");
        Assert.Single(w[1].Objects, g => g.tag == "PlayerManager");
    }

    [Fact]
    public void APlayerWithoutANameIsAnonymous()
    {
        World[] w = Play.Lobby(1);
        w[0].input.Click("Create Lobby");
        Play.Wait(3);
        // With no name typed, the player is named "Anonymous".
        Assert.Equal("Anonymous", Play.Me(w[0]).GetComponent<PlayerInfo>().PlayerName);
    }
}
