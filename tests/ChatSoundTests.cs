/*
 * Simulated key presses and typing are checked against each client's recorded screen lines. Chat
 * typed on one client appears on every client, and only the newest four lines are shown, newest
 * first. Sound is checked too: background music starts, the exit door's creak volume follows how
 * fast it spins, and a spawned footstep object goes away after a delay. Say packs the open, type
 * and submit sequence that the chat checks reuse.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Chat and sound.</summary>
public class ChatSoundTests
{
    /// <summary>
    /// Opens the chat field with T and types into text field 1. After a one-frame wait, Return
    /// submits the line.
    /// </summary>
    static void Say(World w, string text)
    {
        Play.Press(w, KeyCode.T);
        w.input.Type(1, text);
        Play.Wait(1);
        Play.Press(w, KeyCode.Return);
    }

    [Fact]
    public void TypedLinesReachEveryPlayersChatAndTheLastFourShow()
    {
        World[] w = Play.Room(2, 5);
        Play.Press(w[1], KeyCode.T);
        Assert.True(Play.Shows(w[1], "TextField 1 (10,670,250,20)"));
        Assert.Equal(CursorLockMode.None, w[1].Run(() => Cursor.lockState));
        Play.Press(w[1], KeyCode.Return);
        Assert.False(Play.Shows(w[1], "TextField 1"));
        Assert.Equal(CursorLockMode.Locked, w[1].Run(() => Cursor.lockState));
        // Opening and closing the field without typing must not post an empty P2 line on the other
        // client.
        Assert.DoesNotContain(w[0].screen, l => l.StartsWith("Label (10,650,400,25) P2"));

        Say(w[1], "hello");
        Play.Wait(2);
        foreach (World c in w) Assert.True(Play.Shows(c, "Label (10,650,400,25) P2: hello"));
        foreach (string line in new[] { "one", "two", "three", "four" }) Say(w[0], line);
        Play.Wait(2);
        // Chat labels are picked out by x 10 and size 400x25. "hello" was said before the four new
        // lines but is not among them, so only the last four remain.
        string[] chat = w[1].screen.Where(l => l.StartsWith("Label (10,") && l.Contains(",400,25) ")).ToArray();
        // Removes the "Label (x,y,w,h) " prefix by cutting two characters past the first ')'.
        Assert.Equal(new[] { "P1: four", "P1: three", "P1: two", "P1: one" }, chat.Select(l => l.Substring(l.IndexOf(')') + 2)));

        Play.Stand(Play.Me(w[0]), -6, -10);
        Play.Press(w[0], KeyCode.E);
        Assert.True(Play.Shows(w[0], "Label (10,650,400,25) Picked up...book (colour 0.2, 0.71, 1)"));
    }

    [Fact]
    public void MusicChangesCreakFollowsTheDoorAndTimedObjectsGo()
    {
        World[] w = Play.Room(1, 5);
        // After 2990 frames, the loop polls up to 30 more frames for either music cue.
        Play.Wait(2990);
        bool played = false;
        for (int i = 0; i < 30 && !played; i++)
        {
            Play.Wait(1);
            played = w[0].screen.Any(l => l == "sound Music_A" || l == "sound Music_B");
        }
        Assert.True(played);

        Rigidbody door = Play.Named(w[0], "ExitDoor").GetComponent<Rigidbody>();
        AudioSource creak = door.GetComponent<AudioSource>();
        // Each pair is a spin rate and the creak volume expected for it: 0.05 gives 0, 0.5 gives
        // 0.5, and 3 is capped at 1.
        foreach (var (speed, volume) in new[] { (0.05f, 0f), (0.5f, 0.5f), (3f, 1f) })
        {
            door.angularVelocity = new Vector3(0, speed, 0);
            Play.Wait(1);
            Assert.Equal(volume, creak.volume, 3);
        }

        // A footstep is spawned directly from Resources. It must still exist after 20 frames and
        // be gone by frame 30.
        GameObject step = w[0].Run(() => (GameObject)Object.Instantiate(Resources.Load("Footstep"), Vector3.zero, Quaternion.identity));
        Play.Wait(20);
        Assert.NotNull(Play.Named(w[0], "Footstep(Clone)"));
        Play.Wait(10);
        Assert.Null(Play.Named(w[0], "Footstep(Clone)"));
    }
}
