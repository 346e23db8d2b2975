/*
 * First-person movement is checked with held keys: walking, sprinting, the field of view widening
 * and settling back, and mouse look. Clicking relocks the cursor and Escape quits. A second check
 * drains the sprint bar to zero and confirms running stays locked until the bar is full again.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>Moving, looking, sprinting and quitting.</summary>
public class MovingTests
{
    [Fact]
    public void WalkRunLookAndQuit()
    {
        World[] w = Play.Room(1, 5);
        GameObject me = Play.Me(w[0]);
        Camera cam = me.GetComponentInChildren<Camera>();
        Vector3 start = me.transform.position;
        w[0].input.Hold(KeyCode.W, 10);
        Play.Wait(10);
        // Ten frames of walking cover 1 unit, or 0.1 a frame. With Shift the next ten cover 2
        // more, so running is twice as fast.
        Assert.Equal(start.z + 1f, me.transform.position.z, 3);
        w[0].input.Hold(KeyCode.W, 10);
        w[0].input.Hold(KeyCode.LeftShift, 10);
        Play.Wait(10);
        Assert.Equal(start.z + 3f, me.transform.position.z, 3);
        // The field of view widens to between 64 and 70 while sprinting and returns to 60 within
        // 100 frames.
        Assert.InRange(cam.fieldOfView, 64f, 70f);
        Play.Wait(100);
        Assert.Equal(60f, cam.fieldOfView, 1);
        w[0].input.SetAxis("Mouse X", 10, 1);
        Play.Wait(1);
        // Mouse X of 10 in one frame turns the player 20 degrees, a factor of 2.
        Assert.Equal(20f, me.transform.eulerAngles.y, 2);

        w[0].Run(() => Cursor.lockState = CursorLockMode.None);
        Play.Press(w[0], KeyCode.Mouse0);
        Assert.Equal(CursorLockMode.Locked, w[0].Run(() => Cursor.lockState));
        Play.Press(w[0], KeyCode.Escape);
        Assert.True(w[0].quit);
    }

    [Fact]
    public void AnEmptySprintBarLocksRunningUntilItIsFull()
    {
        World[] w = Play.Room(1, 5);
        GameObject me = Play.Me(w[0]);
        var sprint = me.GetComponent<SprintManager>();
        var fpc = me.GetComponent<FirstPersonController>();
        sprint.maxSprint = 10;
        // With a maximum of 10 and 3 left, three frames of sprinting empty the bar, a drain of 1 a
        // frame.
        sprint.currentSprint = 3;
        w[0].input.Hold(KeyCode.LeftShift, 30);
        w[0].input.Hold(KeyCode.W, 30);
        Play.Wait(3);
        Assert.Equal(0, sprint.currentSprint);
        Assert.False(fpc.canSpring);
        float z = me.transform.position.z;
        Play.Wait(5);
        Assert.False(fpc.m_IsRunning);
        Assert.False(fpc.canSpring);
        // Shift is still held, but the player walks only 0.5 in five frames, the walking rate of
        // 0.1 a frame.
        Assert.Equal(z + 0.5f, me.transform.position.z, 3);
        Play.Wait(5);
        Assert.True(fpc.canSpring);
        // Ten frames after emptying, the bar is back at 10 and sprinting is allowed again.
        Assert.Equal(10, sprint.currentSprint);
    }
}
