/*
 * Tests several small components in a running game, driven through the Play helpers: camera
 * switching and shake, a centre-of-mass setter, the joined label, player animations, spawn-point
 * claiming, player movement with sprint energy, head bob and footsteps, and the colour manager.
 * Objects are created and methods called inside World.Run, and time moves only through Play.Wait
 * or held keys, so each assertion depends on a frame count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The smaller parts, each doing what its code says when attached.</summary>
public class OtherPartsTests
{
    [Fact]
    public void SmallPartsDoWhatTheySay()
    {
        // Five places for two clients leave the room short of full, unlike Play.Round, which fills
        // the room and waits for the round.
        World[] w = Play.Room(2, 5);
        World c = w[0];
        GameObject cam = Play.Named(c, "SpawnCamera");
        Quaternion before = cam.transform.rotation;
        c.Run(() => cam.GetComponent<SpawnCamera>().SwitchCameras());
        Play.Wait(10);
        // Ten frames after SwitchCameras, the camera must have turned by 5 degrees, checked to one
        // decimal place.
        Assert.Equal(5f, Quaternion.Angle(before, cam.transform.rotation), 1);

        // Gravity is off so the test body stays still while its centre of mass is checked.
        var (shake, body) = c.Run(() =>
        {
            var s = new GameObject("Shaker").AddComponent<CameraShake>();
            s.ShakeCamera();
            var g = new GameObject("Weighted");
            g.AddComponent<Rigidbody>().useGravity = false;
            g.AddComponent<ChangeCenterOfMass>().com = new Vector3(0, -1, 0);
            return (s, g.GetComponent<Rigidbody>());
        });
        // The shake must move the object off its origin, but by no more than 0.7.
        Assert.InRange(shake.transform.localPosition.magnitude, 0.0001f, 0.7f);
        Play.Wait(1);
        Assert.Equal(new Vector3(0, -1, 0), body.centerOfMass);

        Assert.False(Play.Shows(c, "Label Joined"));
        // The back-quote key shows the Joined label, which was hidden before.
        Play.Press(c, KeyCode.BackQuote);
        Assert.True(Play.Shows(c, "Label Joined"));

        GameObject me = Play.Me(c);
        Play.Wait(2);
        Assert.True(me.GetComponent<Animation>().IsPlaying("idle"));
        // After two idle frames the player plays idle, and holding W for three frames switches it
        // to run.
        c.input.Hold(KeyCode.W, 3);
        Play.Wait(2);
        Assert.True(me.GetComponent<Animation>().IsPlaying("run"));
        // Client 2's copy of this player must also play run, so the animation state reaches other
        // clients.
        Assert.True(Play.Copy(w[1], c).GetComponent<Animation>().IsPlaying("run")); // client 2 holds no key

        Assert.True(Play.Named(c, "SpawnPoint0").GetComponent<SpawnPoint>().blocked);
        // findAvailableSpawn returns SpawnPoint2 rather than the blocked SpawnPoint0, and it marks
        // the point it returns as blocked.
        SpawnPoint free = c.Run(() => Play.Find<NetworkManager>(c).findAvailableSpawn());
        Assert.Equal("SpawnPoint2", free.name);
        Assert.True(free.blocked);
        // Moving the player to (10, 10) clears SpawnPoint0's flag within two frames.
        Play.Stand(me, 10, 10);
        Play.Wait(2);
        Assert.False(Play.Named(c, "SpawnPoint0").GetComponent<SpawnPoint>().blocked);
    }

    [Fact]
    public void PlayerMovementPushesTheBodyWithSprintEnergyHeadBobAndSteps()
    {
        // A lone client gets a walker built by hand: flat X and Z curves and a Y curve peaking at
        // 0.1 halfway, so only the camera height bobs.
        World[] w = Play.Room(1, 5);
        Player_Movement mover = w[0].Run(() =>
        {
            var g = new GameObject("Walker");
            g.transform.position = new Vector3(-15, 1, -15);
            g.AddComponent<Rigidbody>().useGravity = false;
            var head = new GameObject("Head");
            head.transform.SetParent(g.transform, false);
            var m = g.AddComponent<Player_Movement>();
            m.moveSpeed = 10; m.sprintSpeed = 20; m.sprintEnergy = 0.1f; m.sprintEnergyMax = 0.1f;
            m.cameraBuffer = 1; m.cameraBaseHeight = 0.6f; m.playerCamera = head;
            m.camX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
            m.camY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.1f), new Keyframe(1, 0));
            m.camZ = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
            m.footStepSound1 = Resources.Load<GameObject>("Footstep");
            return m;
        });
        w[0].input.Hold(KeyCode.W, 20);
        w[0].input.Hold(KeyCode.LeftShift, 3);
        Play.Wait(3);
        // Three frames of Shift give sprintSpeed and drain 0.06 of the 0.1 energy, which is 0.02
        // per frame.
        Assert.Equal(20f, mover.activeSpeed);
        Assert.Equal(0.04f, mover.sprintEnergy, 4);
        // Five frames after Shift is released, speed is back to moveSpeed and the energy has
        // refilled to sprintEnergyMax.
        Play.Wait(5);
        Assert.Equal(10f, mover.activeSpeed);
        Assert.Equal(0.1f, mover.sprintEnergy, 4);
        Assert.True(mover.transform.position.z > -15f);
        Assert.True(mover.isMoving);
        // The head's height must equal cameraBaseHeight plus the Y curve at the current moveTime.
        Assert.Equal(0.6f + mover.camY.Evaluate(mover.moveTime), mover.playerCamera.transform.localPosition.y, 4);
        Play.Wait(12);
        Assert.Contains(w[0].Objects, g => g.name == "Footstep(Clone)");
        w[0].input.Hold(KeyCode.LeftShift, 8); // past the 0.1 s of energy
        Play.Wait(8);
        // Once the energy runs out, speed falls back to moveSpeed and the energy stays at exactly
        // zero.
        Assert.Equal(10f, mover.activeSpeed);
        Assert.Equal(0f, mover.sprintEnergy);
    }

    [Fact]
    public void TheColourManagerHandsOutEveryColourOnce()
    {
        World[] w = Play.Room(1, 5);
        ColorManager colours = w[0].Run(() =>
        {
            var g = new GameObject("Colours");
            g.AddComponent<PhotonView>().viewID = 900;
            return g.AddComponent<ColorManager>();
        });
        Play.Wait(1);
        // The list is copied first because getRandomColor removes what it gives out, leaving
        // availableColors empty.
        var all = new List<Color>(colours.availableColors);
        var given = w[0].Run(() => Enumerable.Range(0, 8).Select(_ => colours.getRandomColor()).ToList());
        // Sorting both lists by r + 2g + 4b ignores the draw order, so the eight draws must return
        // the starting colours.
        Assert.Equal(all.OrderBy(x => x.r + 2 * x.g + 4 * x.b), given.OrderBy(x => x.r + 2 * x.g + 4 * x.b));
        Assert.Empty(colours.availableColors);
    }
}
