/*
 * Drives the host the way a player would: it loads a scene with Game.Load, feeds input lines to
 * Game.Play, and then asserts on the objects left in SceneManager.objects, their transforms,
 * rigidbodies, sliders and text. The host, the scene list and Input are all static and shared, so
 * every test begins with Load and parallel runs are turned off for the assembly. The small helpers
 * look objects up by name and measure distances from "Main Camera". Most tests check numbers that
 * can be traced from the scene layout in Game and the stub's 100-pixels-a-unit camera.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Loads the scene and plays two blank frames, so that the puzzle spawned at the start has started.
    private static bool Play(string scene, params string[] lines)
    {
        Game.Load(scene);
        // Returns false as soon as a frame quits, because All stops at the first false.
        return new[] { "", "" }.Concat(lines).All(Game.Play);
    }

    private static GameObject Find(string name)
    {
        return SceneManager.objects.First(g => g.name == name);
    }

    private static string Text(string name)
    {
        return Find(name).GetComponent<TMP_Text>().text;
    }

    private static float FromCamera(string name)
    {
        return Vector3.Distance(Find(name).transform.position, Find("Main Camera").transform.position);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, actual.ToString());
    }

    private static bool[] Frozen()
    {
        return UnityEngine.Object.FindObjectsOfType<Rigidbody>().Select(body => body.isKinematic).Distinct().ToArray();
    }

    [Theory]
    [InlineData("Menu", "StartGame", "Default")]
    [InlineData("Menu", "StartTutorial", "Tutorial")]
    [InlineData("Default", "goToMenu", "Menu")]
    [InlineData("Tutorial", "goToMenu", "Menu")]
    public void ButtonsLoadTheirScenes(string scene, string button, string loaded)
    {
        Play(scene, "click " + button);
        Assert.Equal(loaded, Game.scene);
    }

    [Fact]
    public void QuitButtonEndsTheGame()
    {
        Assert.False(Play("Menu", "click QuitGame"));
    }

    [Fact]
    public void CameraSpinsAtMostMaxSpeedStopsAndKeepsLookingAtTheStage()
    {
        // After 30 frames of A the spin has reached its cap: 45 degrees a second times 0.02
        // seconds gives 0.9 degrees a frame, the same size in both directions.
        Play("Tutorial", "A x30");
        Transform rig = Find("CameraRig").transform, cam = Find("Main Camera").transform;
        float y = rig.eulerAngles.y;
        Game.Play("A");
        Assert.Equal(45 * 0.02f, rig.eulerAngles.y - y, 3);
        Game.Play("D x100");
        y = rig.eulerAngles.y;
        Game.Play("D");
        Assert.Equal(-45 * 0.02f, rig.eulerAngles.y - y, 3);
        // Forty frames with no keys let the spin die out, so one more frame leaves the angle
        // unchanged.
        Game.Play("x40");
        y = rig.eulerAngles.y;
        Game.Play("");
        Assert.Equal(y, rig.eulerAngles.y);
        Assert.NotEqual(0, cam.position.x, 1);
        // The camera's yaw equals atan2(-x, -z) of its own position, so it still faces the rig's
        // centre after orbiting.
        Assert.Equal(Math.Atan2(-cam.position.x, -cam.position.z) * 180 / Math.PI, cam.eulerAngles.y, 2);
    }

    [Fact]
    public void DraggedPieceFollowsTheMouseInsideTheStageBox()
    {
        // At 100 pixels a unit, moving the mouse 100 pixels right and up takes the piece from (-2,
        // 0.3, 0) to (-1, 1.3, 0).
        Play("Default", "mouse 0 0", "press Piece1A", "mouse 100 100");
        Transform piece = Find("Piece1A").transform;
        Near(new Vector3(-1, 1.3f, 0), piece.position);
        // The mouse now lies 10 units right and 10 units down, yet the piece stops at x 4 and y 0.
        Game.Play("mouse 1000 -1000");
        Near(new Vector3(4, 0, 0), piece.position);
        Assert.True(piece.GetComponent<Rigidbody>().isKinematic);
        Game.Play("release");
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void RotateKeyTurnsTheDraggedPieceUntilItIsLetGo()
    {
        // With LeftShift held, 100 pixels of mouse movement turns the piece 2 degrees about y and
        // leaves its position unchanged.
        Play("Default", "mouse 0 0", "press Piece1A", "LeftShift mouse 100 0");
        Transform piece = Find("Piece1A").transform;
        Near(new Vector3(0, 2, 0), piece.eulerAngles);
        Near(new Vector3(-2, 0.3f, 0), piece.position);
        Game.Play("");
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
        // Holding Space freezes Piece1B but leaves the piece that was dragged non-kinematic.
        new[] { "Space", "Space LeftShift", "Space" }.All(Game.Play);
        Assert.False(piece.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Find("Piece1B").GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void PushKeyAndWheelMoveAlongTheCameraLineWithinTheLimits()
    {
        Play("Default", "mouse 0 0", "press Piece1A");
        float start = FromCamera("Piece1A");
        // The first push brings the piece 2 units nearer the camera; the second, larger push moves
        // it no further.
        Game.Play("LeftControl mouse 0 -10");
        Assert.Equal(start - 2, FromCamera("Piece1A"), 3);
        Game.Play("LeftControl mouse 0 -100");
        Assert.Equal(start - 2, FromCamera("Piece1A"), 3);
        Game.Play("");
        Assert.False(Find("Piece1A").GetComponent<Rigidbody>().isKinematic);
        Game.Play("scroll 10");
        Game.Play("");
        Assert.Equal(start - 2, FromCamera("Piece1A"), 3);
        Game.Play("scroll -1");
        Game.Play("");
        // A wheel step of 10 changes nothing, while a step of -1 brings the piece one more unit
        // nearer.
        Assert.Equal(start - 3, FromCamera("Piece1A"), 3);
    }

    [Fact]
    public void EachPieceKnowsItsDistanceToItsTarget()
    {
        Play("Default");
        // These are the starting offsets from Puzzle: 0.3 for side A and 1 for side B.
        Assert.Equal(0.3f, Find("Piece1A").GetComponent<CheckDistance>().distance, 3);
        Assert.Equal(1, Find("Piece1B").GetComponent<CheckDistance>().distance, 3);
    }

    [Fact]
    public void LostPieceIsPutBackAtRest()
    {
        Play("Default", "fall Piece1B");
        Rigidbody body = Find("Piece1B").GetComponent<Rigidbody>();
        Near(Find("Puzzle1").transform.position, body.transform.position);
        Near(Vector3.zero, body.velocity);
        Near(Vector3.zero, body.angularVelocity);
    }

    [Fact]
    public void SpaceFreezesPiecesWhileTimeLasts()
    {
        // Bodies are frozen only while Space is held; after 300 frames of holding Space they are
        // no longer frozen, and 100 idle frames let Space freeze them again.
        Play("Default", "Space x10");
        Assert.Equal(new[] { true }, Frozen());
        Game.Play("");
        Assert.Equal(new[] { false }, Frozen());
        Game.Play("Space x300");
        Assert.Equal(new[] { false }, Frozen());
        Game.Play("x100");
        Game.Play("Space x10");
        Assert.Equal(new[] { true }, Frozen());
    }

    [Fact]
    public void WheelMovesTheScrollTestObjectOneUnitANotch()
    {
        Play("Default");
        float start = FromCamera("TestScroll");
        Game.Play("scroll 1");
        Assert.Equal(start + 1, FromCamera("TestScroll"), 3);
    }

    [Fact]
    public void PuzzlesAreScoredInTurnAndTheLastEndsTheGame()
    {
        Play("Default");
        Slider slider = Find("TimeSlider").GetComponent<Slider>();
        Assert.Equal(30, slider.maxValue);
        Game.Play("Return");
        Assert.DoesNotContain(SceneManager.objects, g => g.name == "Puzzle1");
        Assert.Equal(20, slider.maxValue);
        Assert.Equal("Average Distance: 0.325\nFailures: 1", Text("ScoreText"));
        Game.Play("");
        Game.Play("Return");
        Assert.Contains("was: 0.487", Text("ScoreText"));
        Assert.Contains("place: 2 sections", Text("ScoreText"));
        Assert.False(Find("TimeSlider").activeSelf);
        Assert.Equal("Reset Game", Text("NextLevelText"));
        // After the last puzzle, R and 1010 more frames leave the final score text in place.
        new[] { "R", "x1010" }.All(Game.Play);
        Assert.Contains("was: 0.487", Text("ScoreText"));
        Game.Play("click nextLevelButton");
        Assert.True(Find("TimeSlider").activeSelf);
    }

    [Fact]
    public void RRestartsThePuzzle()
    {
        // One frame after the restart, the slider has dropped from 30 by a single deltaTime of
        // 0.02.
        Play("Default", "x100", "fall Piece1A", "R", "");
        Near(new Vector3(-2, 0.3f, 0), Find("Piece1A").transform.position);
        Assert.Equal(30 - 0.02f, Find("TimeSlider").GetComponent<Slider>().value, 3);
        Assert.Equal("Average Distance: 0\nFailures: 0", Text("ScoreText"));
    }

    [Fact]
    public void RunningOutOfTimeSaysSoAndReloadsThePuzzle()
    {
        // 1510 frames at 0.02 seconds make 30.2 seconds, past the first puzzle's levelTime of 30.
        Play("Default", "fall Piece1A", "x1510");
        Assert.EndsWith("1 times on This Puzzle", Text("TimeText"));
        Near(new Vector3(-2, 0.3f, 0), Find("Piece1A").transform.position);
        Assert.True(Find("TimeSlider").GetComponent<Slider>().value > 29);
        Assert.Equal("Average Distance: 0\nFailures: 0", Text("ScoreText"));
    }

    [Fact]
    public void TutorialStepsForwardAndBackThenStartsTheGame()
    {
        Play("Tutorial", "Return");
        Assert.Equal("Click and drag objects to move them around", Text("TutorialText"));
        // Button method names are used exactly as the script declares them.
        Game.Play("click prebiousLevel");
        Assert.Equal("Press A and D to rotate the camera around the centre stage", Text("TutorialText"));
        for (int stage = 1; stage <= 5; stage++)
        {
            Game.Play("click nextLevelButton");
        }
        Assert.Equal("Now try them all at once", Text("TutorialText"));
        Assert.Equal("Start", Text("ButtonText"));
        // Five steps forward still leave exactly one tutorial piece in the scene.
        Assert.Single(SceneManager.objects, g => g.name == "TutorialPiece");
        Game.Play("Return");
        Assert.Equal("Default", Game.scene);
    }

    [Fact]
    public void TutorialUnlocksTurningAtStageTwoAndTheWheelAtStageThree()
    {
        // At stage one, LeftShift does not turn the piece and the wheel does not push it, so the
        // mouse moves it 1 unit from (0, 1, 0) to (1, 1, 0).
        Play("Tutorial", "mouse 0 0", "press TutorialPiece", "LeftShift mouse 100 0", "scroll -1", "");
        Near(Vector3.zero, Find("TutorialPiece").transform.eulerAngles);
        Near(new Vector3(1, 1, 0), Find("TutorialPiece").transform.position);
        // The mouse is already at x 100, so moving it to 200 turns the piece 2 degrees once stage
        // two allows turning.
        new[] { "release", "click nextLevelButton", "click nextLevelButton", "", "press TutorialPiece", "LeftShift mouse 200 0" }.All(Game.Play);
        Near(new Vector3(0, 2, 0), Find("TutorialPiece").transform.eulerAngles);
        new[] { "release", "click nextLevelButton", "", "press TutorialPiece" }.All(Game.Play);
        float start = FromCamera("TutorialPiece");
        new[] { "scroll -1", "" }.All(Game.Play);
        Assert.Equal(start - 1, FromCamera("TutorialPiece"), 3);
    }
}
