/*
 * Each test loads a scene (Level01, in all but one) through the shared GameTest helpers and drives
 * the ball with Shoot and Play commands. It then checks positions, velocities, the replay flag and
 * camera rotation, and counts printed lines such as "sound: shoot1" or "particles: Smoke". The
 * order of commands matters, since each test waits for the ball to settle before the next pull or
 * check.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 6 and 12: aiming and shooting, rolling, falling off, reset, replay, camera.</summary>
public class BallTests : GameTest
{
    [Fact]
    public void MouseDragShootsTheBallAwayFromThePull()
    {
        Load("Level01");
        Shoot(400, 280);
        Play("wait 1");
        Assert.Equal(1, this.Count("sound: shoot1"));
        Assert.True(Ball.transform.position.z > 2);
    }

    [Fact]
    public void ATapFiresNothingAndAPullIsCappedAtMaxForce()
    {
        Load("Level01");
        Shoot(400, 290);
        Play("wait 4");
        var rest = Ball.transform.position;
        // A press and release with no move, then a one-pixel pull: the single shoot sound counted
        // below comes from the first shot, so neither of these fires, and the ball stays within
        // 0.05 of where it rested.
        Play("press 400 300", "release");
        Shoot(400, 299);
        Play("wait 0.5");
        Assert.Equal(1, this.Count("sound: shoot1"));
        Near(rest, Ball.transform.position, 0.05f);

        // A drag to y 0 is a 300-pixel pull, so the aim is read before release and must already be
        // clamped to exactly maxForce, to 3 decimals.
        Play("press 400 300", "move 400 0");
        Assert.Equal(Ball.physics.maxForce, Ball.shootDirection.magnitude, 3);
        Play("release");
        Assert.True(Ball.GetComponent<Rigidbody>().velocity.z > 20);
    }

    [Fact]
    public void TouchSwipeShootsOnAndroid()
    {
        Application.platform = RuntimePlatform.Android;
        Load("Level01");
        Play("touch 400 300", "wait 0.1", "swipe 400 280", "lift", "wait 1");
        Assert.True(Ball.transform.position.z > 2);
    }

    [Fact]
    public void TheBallRollsToAStopAndOnlyALandingSmokes()
    {
        Load("Level01");
        Shoot(400, 280);
        Play("wait 6");
        Assert.True(Ball.GetComponent<Rigidbody>().velocity.magnitude < 0.01f);
        // At rest the ball sits at height 0.1, to 2 decimals.
        Assert.Equal(0.1f, Ball.transform.position.y, 2);

        var smoke = this.Count("particles: Smoke");
        // Raising the ball 1 unit and letting it drop gives exactly one more smoke. The rolling
        // before it adds none, and each smoke comes with one click sound.
        Ball.transform.position += new Vector3(0, 1, 0);
        Play("wait 1");
        Assert.Equal(smoke + 1, this.Count("particles: Smoke"));
        Assert.Equal(this.Count("particles: Smoke"), this.Count("sound: button_click2"));
    }

    [Fact]
    public void FallingOffFadesAndPutsTheBallBackAtItsStart()
    {
        Load("Level01");
        // A 400-pixel sideways pull sends the ball off the course within 2 seconds; the fade and
        // the failure sound each happen once, and the ball ends back at its start (0, 0.1, 0).
        Shoot(0, 300);
        Play("wait 2");
        Assert.Equal(1, this.Count("animation: FadeIn"));
        Assert.Equal(1, this.Count("sound: failure"));
        Near(new Vector3(0, 0.1f, 0), Ball.transform.position);
    }

    [Fact]
    public void ResetButtonStopsTheBallAtItsStart()
    {
        Load("Level01");
        Shoot(400, 280);
        Play("wait 1", "button ResetBall");
        Near(new Vector3(0, 0.1f, 0), Ball.transform.position);
        Assert.Equal(0, Ball.GetComponent<Rigidbody>().velocity.magnitude, 2);
    }

    [Fact]
    public void ReplayShootsTheRecordedShotsWithTheirSpacingButNotBeforeAnyShot()
    {
        Load("Level01");
        // With no shot recorded yet, the replay button must not enter replay mode.
        Play("button StartReplay");
        Assert.False(Ball.isInReplayMode);

        Shoot(400, 290);
        Play("wait 3");
        var firstStop = Ball.transform.position;
        Shoot(400, 290); // 3.07 s after the first shot
        Play("wait 3", "button StartReplay");
        // Starting the replay first puts the ball back at its start.
        Near(new Vector3(0, 0.1f, 0), Ball.transform.position);
        // Five seconds into the replay, the ball must lie where the first shot stopped and replay
        // mode must still be on; 0.2 s later it must be off.
        Play("wait 2", "wait 3");
        Assert.True(Ball.isInReplayMode);
        Near(firstStop, Ball.transform.position, 0.1f);
        Play("wait 0.2");
        Assert.False(Ball.isInReplayMode);
    }

    [Fact]
    public void CameraFollowsAndOrbitsByMouseOrSwipeButNotWhileAiming()
    {
        Load("Level01");
        var pivot = Find<Rotator>().transform;
        Shoot(400, 280);
        Play("wait 3");
        Near(Ball.transform.position, pivot.position, 0.05f);

        // A 5-pixel drag that starts on the ball counts as aiming, so the pivot keeps facing
        // forward (0, 0, 1).
        Play("press 400 300", "move 405 300", "release");
        Near(new Vector3(0, 0, 1), pivot.rotation * new Vector3(0, 0, 1));

        Play("press 100 100", "move 200 100", "release");
        // A 100-pixel drag away from the ball turns the pivot by π/9, so the forward x is sin 20°
        // ≈ 0.342. The same swipe on Android adds another π/9, giving sin 40° ≈ 0.643.
        Assert.Equal(MathF.Sin(MathF.PI / 9), (pivot.rotation * new Vector3(0, 0, 1)).x, 2);
        Application.platform = RuntimePlatform.Android;
        Play("touch 100 100", "swipe 200 100", "lift");
        Assert.Equal(MathF.Sin(2 * MathF.PI / 9), (pivot.rotation * new Vector3(0, 0, 1)).x, 2);
    }
}
