/*
 * Each test starts a scene or run through the Play, Engine and Scenes helpers, advances simulated
 * time, and then checks object positions, physics state, animation flags or camera state. The
 * tests cover maze piece placement and recycling, level piece spacing, the loop ramp and its
 * rigidbody constraints, parallax scenery, and which Play Games statuses count as success.
 */
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

/// <summary>
/// The maze, the level track, the loop, the scenery and Play Games statuses.
/// </summary>
public class WorldTests
{
    [Fact]
    public void TheMazePlacesAFreePieceAtTheEndAndKeepsThreeActive()
    {
        // The run starts with the shield preference set to 1, and SetShieldOn is clicked before
        // any gaps are jumped.
        Play.StartRun((PrefsController.SHIELD_KEY, 1));
        Scenes.Click("GameManager", "SetShieldOn");
        var maze = Play.Find("Maze").GetComponent<Maze>();
        Assert.True(Play.RunJumpingGaps(() => maze.currentPieces.Count == 3, 10));
        GameObject newest = maze.currentPieces[2];
        Assert.True(newest.activeSelf);
        // The newest piece sits at z 60 and the resurrect point 2 units beyond it, at 62.
        Assert.Equal(60f, newest.transform.position.z);
        Assert.Equal(62f, Play.Gm.ressurectPoint.position.z);
        Assert.True(Play.RunJumpingGaps(() => maze.currentPieces[2] != newest, 10));
        // The next newest piece lands 30 further on, at z 90, with the resurrect point following
        // to 92.
        Assert.Equal(90f, maze.currentPieces[2].transform.position.z);
        Assert.Null(Play.Find("Start"));
        // The middle piece must be a different object from both neighbours.
        Assert.DoesNotContain(maze.currentPieces[1], new[] { maze.currentPieces[0], maze.currentPieces[2] });
        Assert.Equal(92f, Play.Gm.ressurectPoint.position.z);
    }

    [Fact]
    public void TheLevelAddsPiecesAheadAndTheRunnerRunsAlongItsGround()
    {
        Play.Load("Level");
        Engine.Run(0.1f);
        // The level spawns either a PieceA or a PieceB clone, and whichever one exists must be at
        // z 40.
        Assert.Equal(40f, GameObject.Find("Piece" + (Play.Find("PieceA(Clone)") ? "A" : "B") + "(Clone)").transform.position.z);
        Engine.Run(3f);
        Transform runner = Play.Find("Runner").transform;
        Assert.InRange(runner.position.z, 24f, 26f);
        Assert.InRange(runner.position.y, 0.45f, 0.55f);
        Assert.Equal(Vector3.forward.ToString(), runner.forward.ToString());
        // Level pieces are spaced 20 apart, where maze pieces are spaced 30.
        Assert.Equal(new[] { 0f, 20f, 40f, 60f }, System.Array.ConvertAll(Object.FindObjectsOfType<Piece>(), piece => piece.transform.position.z));
    }

    [Fact]
    public void TheAccelerateTriggerAndTheLoopPieces()
    {
        Play.StartRun();
        var ramp = Play.Find("LoopRamp").GetComponent<BoxCollider>();
        var body = Play.Player.GetComponent<Rigidbody>();
        // Entering the loop turns on the Accelerate flag, makes the ramp an enabled trigger and
        // plays the camera's AccelerateCam animation.
        Assert.True(Play.RunUntil(() => Play.Player.isLooping));
        Assert.True(Play.Player.GetAnimator().GetBool("Accelerate"));
        Assert.True(ramp.enabled && ramp.isTrigger);
        Assert.True(Play.Find("Main Camera").GetComponent<Animation>().IsPlaying("AccelerateCam"));
        Engine.Run(0.1f);
        Assert.InRange(body.velocity.z, 14.3f, 14.5f);
        Assert.True(Play.RunUntil(() => !ramp.isTrigger));
        Assert.Equal(RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, body.constraints);
        // While looping, X position is not frozen, so this one-unit sideways push must be undone
        // by the time the loop ends.
        Play.Player.transform.position += Vector3.right;
        Assert.True(Play.RunUntil(() => !Play.Player.isLooping));
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation, body.constraints);
        Assert.False(ramp.enabled);
        Assert.Equal(0f, Play.Player.transform.position.x);
        Engine.Run(1f);
        Assert.False(Play.Player.GetAnimator().GetBool("Accelerate"));
    }

    [Fact]
    public void TheSceneryScrollsFollowsAndKeepsItsPlace()
    {
        Play.StartRun();
        Transform far = Play.Find("Layer1a").transform;
        Engine.Run(1f);
        // After one second the far layer has moved from 20 by about 0.05 × 8, so it sits near
        // 19.6.
        Assert.InRange(far.localPosition.z, 20 - 0.05f * 8.2f, 20 - 0.05f * 7.8f);
        foreach (string layer in new[] { "Layer1b", "Layer2b", "Layer3b" }) Assert.True(Play.Find(layer).transform.localPosition.z > 95);
        Transform cam = Play.Find("Main Camera").transform;
        Assert.InRange(cam.position.z - Play.Player.transform.position.z, -8f, -6f);
        cam.position += Vector3.right * 2;
        Engine.Frame();
        Assert.Equal(0f, Play.Find("Fog").transform.position.x);
        // RobotEyesLight can be found only while one of the Robot objects is active.
        Play.Find("Robot").SetActive(false);
        Assert.Null(Play.Find("RobotEyesLight"));
        Play.Find("Start").transform.Find("Robot").gameObject.SetActive(true);
        Assert.NotNull(Play.Find("RobotEyesLight"));
    }

    [Fact]
    public void OnlyStatusesAboveZeroAreSuccesses()
    {
        // Success is the only status here that counts as success, while Failure and Timeout do
        // not.
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Failure));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Timeout));
    }
}
