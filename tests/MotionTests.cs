using CalviLix.Camera;
using UnityEngine;
using Xunit;

public class MotionTests
{
    /// <summary>
    /// Positions come from frame steps, so vectors count as equal within 0.01 of length.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void BasicsAndSequencesMoveTheirTargetsOverTime()
    {
        Host.Start();
        var basics = new GameObject("Basics").AddComponent<Basics>();
        (basics.cubeA, basics.cubeB) = (new GameObject("A").transform, new GameObject("B").transform);
        basics.cubeB.position = new Vector3(1, 0, 0);
        var sequences = new GameObject("Sequences").AddComponent<Sequences>();
        sequences.target = new GameObject("Target").transform;

        Host.Seconds(1f);
        Near(new Vector3(-2, 2, 0), basics.cubeA.position);
        Near(new Vector3(-1, 2, 0), basics.cubeB.position);
        Assert.Equal(2f, sequences.target.position.y, 2);
        // Checked to one decimal, because the rotation is reached by per-frame steps.
        Assert.Equal(135f, sequences.target.eulerAngles.y, 1);
        Assert.Equal(1f, sequences.target.localScale.y, 2);

        Host.Seconds(1f);
        Near(Vector3.zero, basics.cubeA.position);
        Near(new Vector3(4, 2, 0), sequences.target.position);
        Assert.Equal(0.2f, sequences.target.localScale.y, 2);

        Host.Seconds(2f);
        Near(Vector3.zero, sequences.target.position);
        Assert.Equal(1f, sequences.target.localScale.y, 2);
    }

    [Fact]
    public void WiggleMovesWithinHalfItsRange()
    {
        Host.Start();
        var wiggle = new GameObject("Leaf").AddComponent<Wiggle>();
        // On a branch away from the origin, the leaf wiggles around where it hangs.
        var branch = new GameObject("Branch");
        branch.transform.position = new Vector3(10, 0, 0);
        wiggle.transform.SetParent(branch.transform);
        wiggle.transform.position = new Vector3(3, 1, 2);
        wiggle.speed = 2;
        var seen = new System.Collections.Generic.HashSet<Vector3>();
        for (int i = 0; i < 300; i++)
        {
            Host.Frames(1);
            Vector3 d = wiggle.transform.position - new Vector3(3, 1, 2);
            // The offset stays within 0.25 on x and z and within 0.1 on y.
            Assert.True(Mathf.Abs(d.x) <= 0.25f && Mathf.Abs(d.y) <= 0.1f && Mathf.Abs(d.z) <= 0.25f, d.ToString());
            seen.Add(d);
        }
        // More than 100 distinct offsets in 300 frames shows the leaf keeps moving.
        Assert.True(seen.Count > 100);
    }

    [Fact]
    public void RotationStateTurnsToAnAngleGivenBelowZeroAndStops()
    {
        Host.Start();
        var state = new GameObject("Sign").AddComponent<TransformRotationState>();
        // The second state has z at -10, which Unity reports as 350 in eulerAngles.
        state.states = new[] { Vector3.zero, new Vector3(0, 0, -10) };
        state.NextState();
        Host.Seconds(3);
        Assert.Equal(350f, state.transform.eulerAngles.z, 3);
        // Five more frames leave the angle at 350, so it stops rather than moving on.
        Host.Frames(5);
        Assert.Equal(350f, state.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void RootMotionWalksByTheMoveValueAndIKHandlerFadesItsWeight()
    {
        Host.Start();
        var go = new GameObject("Hero");
        var animator = go.AddComponent<Animator>();
        var motion = go.AddComponent<RootMotion>();
        var ik = go.AddComponent<IKHandler>();
        (ik.IKGoalLeftHand, ik.IKGoalRightHand) = (new GameObject("L"), new GameObject("R"));
        ik.IKGoalRightHand.transform.position = new Vector3(0, 1, 1);
        (ik.armAnimDuration, ik.animateArmWeight) = (0.5f, true);
        // Turned 90 degrees about y, so forward is +x. A move of 0.5 with a multiplier of 2 gives
        // 1 unit after 1 s, at (1, 0, 0).
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        motion.MotionMultiplier = 2;
        animator.SetFloat("move", 0.5f);

        Host.Seconds(0.25f);
        // With a 0.5 s arm duration, the weight is near half at 0.25 s.
        Assert.InRange(animator.GetIKPositionWeight(AvatarIKGoal.RightHand), 0.4f, 0.6f);
        Host.Seconds(0.75f);
        Near(new Vector3(1, 0, 0), go.transform.position);
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        Assert.Equal(new Vector3(0, 1, 1), animator.GetIKPosition(AvatarIKGoal.RightHand));

        // A move of -1 leaves the position unchanged, and switching off the arm animation drops
        // the weight to 0 within 0.6 s.
        animator.SetFloat("move", -1);
        ik.animateArmWeight = false;
        Host.Seconds(0.6f);
        Near(new Vector3(1, 0, 0), go.transform.position);
        Assert.Equal(0f, ik.armWeight);
    }

    [Fact]
    public void OrthoLogZoomChangesTheCameraSizeOnScroll()
    {
        Host.Start();
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.orthographicSize = 4;
        var zoom = camera.gameObject.AddComponent<OrthoLogZoom>();
        zoom.EnableInput = true;
        zoom.zoomSpeed = 4;
        Host.Frames(1);

        // From a size of 4, one scroll up settles at 2 after 1 s; five scrolls down then settle at
        // 16.
        Input.Scroll(1);
        Host.Seconds(1f);
        Assert.Equal(2f, camera.orthographicSize, 3);
        Input.Scroll(-5);
        Host.Seconds(4f);
        Assert.Equal(16f, camera.orthographicSize, 3);
    }
}
