/*
 * Checks what E does on the house's objects from set standing places. A door swings, a lamp goes
 * dark, a tray slides out and back, and a heavy door loses sturdiness while E is held until its
 * body is freed. The results must match on every client, including one that joins late, and the
 * crosshair must change over a usable object.
 */
using UnityEngine;
using Xunit;

/// <summary>Using the house's doors, lamp and table with E, and the crosshair over them.</summary>
public class UsingTests
{
    [Fact]
    public void EUsesDoorsLampAndTableOnAllClients()
    {
        // Three clients, but only two join at first, so w[2] can join after the door is used.
        World[] w = Play.Room(3, 5, 2);
        GameObject me = Play.Me(w[1]);

        Play.Stand(me, -10, -10);
        Play.Press(w[1], KeyCode.E);
        w[2].input.Click("Join Server"); // a late joiner sees the door opening too
        Play.Wait(50);
        foreach (World c in w) Assert.InRange(Play.Named(c, "Door").transform.eulerAngles.y, 0.5f, 30f); // towards 30 degrees

        Play.Stand(me, -8, -10);
        Play.Press(w[1], KeyCode.E);
        foreach (World c in w) Assert.False(Play.Named(c, "Lamp").GetComponent<Lamp>().lampLight.activeSelf);

        Play.Stand(me, 2, -10);
        Vector3 doorAt = Play.Named(w[1], "DoorForce").transform.position;
        // With the door turned 90 degrees, it must still move along +z, the way a player at
        // heading 0 faces.
        Play.Named(w[1], "DoorForce").transform.rotation = Quaternion.Euler(0, 90, 0); // a door hung sideways
        Play.Press(w[1], KeyCode.E);
        Assert.True(Play.Named(w[1], "DoorForce").transform.position.z > doorAt.z + 0.01f);

        Play.Stand(me, 4, -10);
        Play.Press(w[1], KeyCode.E);
        Play.Wait(20);
        // The first E moves the tray 0.75 out from -7.5, and a second E returns it.
        foreach (World c in w) Assert.Equal(-7.5f + 0.75f, Play.Named(c, "Tray").transform.position.z, 3);
        Play.Press(w[1], KeyCode.E);
        Play.Wait(20);
        foreach (World c in w) Assert.Equal(-7.5f, Play.Named(c, "Tray").transform.position.z, 3);
    }

    [Fact]
    public void HoldingEWearsTheHeavyDoorDownAndUnlocksIt()
    {
        World[] w = Play.Room(2, 5);
        GameObject me = Play.Me(w[1]);
        Play.Stand(me, 6, -10);
        Play.Wait(2);
        Assert.True(Play.Shows(w[1], "[InteractCrosshair]"));
        // Over the heavy door, the crosshair becomes the interact one with a label reading 50.
        Assert.True(Play.Shows(w[1], "Label (648,376,32,32) 50"));
        w[1].input.Hold(KeyCode.E, 20);
        Play.Wait(22);
        // Twenty frames of E take 20 off, so each held frame removes one.
        foreach (World c in w) Assert.Equal(30, Play.Named(c, "HeavyDoor").GetComponent<HeavyDoor>().sturdiness);
        w[1].input.Hold(KeyCode.E, 40);
        Play.Wait(42);
        foreach (World c in w) Assert.False(Play.Named(c, "HeavyDoor").GetComponent<Rigidbody>().isKinematic);
        Assert.True(Play.Named(w[1], "HeavyDoor").transform.position.z > -7f);

        Play.Stand(me, 6, 5);
        Play.Wait(2);
        // Away from anything usable, the plain crosshair shows again.
        Assert.True(Play.Shows(w[1], "[Crosshair]"));
    }
}
