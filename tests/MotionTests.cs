/*
 * Feeds gyroscope readings, touches and the Return key into the phone app through GameRun, and
 * checks what the gesture detector, swing tracker, swipe manager and input bindings report. Move
 * sets Input.gyro and holds it for some frames, Stroke builds a forehand or backhand from it, and
 * Listen records the detector's drive and backhand events as text. Pushes are given in g and
 * reported scaled by 9.81, so 1 g reads 9.81 and 0.5 g reads 4.91.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using Game;

public class MotionTests
{
    private const string Phone = "MenuDeviceGameMode";

    /// <summary>
    /// The phone turning (rad/s) and pushed (g, without gravity) for some frames.
    /// </summary>
    private static void Move(GameRun a_run, Vector3 a_rate, Vector3 a_push, int a_frames)
    {
        // The readings stay set after these frames, so a stroke ends only when a later Move sets
        // them to zero.
        Input.gyro.rotationRate = a_rate;
        Input.gyro.userAcceleration = a_push;
        a_run.Frames(a_frames);
    }

    /// <summary>
    /// A stroke along (1) or against (-1) the forward vector, turning, then the phone at rest.
    /// </summary>
    private static void Stroke(GameRun a_run, float a_side)
    {
        Move(a_run, new Vector3(0f, 6f * a_side, 0f), new Vector3(0f, 0f, a_side), 3);
        Move(a_run, Vector3.zero, Vector3.zero, 2);
    }

    private static List<string> Listen(GameRun a_run)
    {
        List<string> events = new List<string>();
        GestureDetector detector = a_run.Root.MovementController.Detector;
        detector.Drive.OnEnter += (x, y) => events.Add("drive");
        detector.Drive.OnStrength += (strength, average) => events.Add("drive " + Format(strength) + " " + Format(average));
        detector.Drive.OnEnd += (x, y) => events.Add("drive end");
        detector.Backhand.OnEnter += (x, y) => events.Add("backhand");
        detector.Backhand.OnStrength += (strength, average) => events.Add("backhand " + Format(strength) + " " + Format(average));
        detector.Backhand.OnEnd += (x, y) => events.Add("backhand end");
        return events;
    }

    /// <summary>
    /// Two decimals in the invariant culture keep the expected strings the same on any locale.
    /// </summary>
    private static string Format(float a_value)
    {
        return a_value.ToString("F2", CultureInfo.InvariantCulture);
    }

    [Fact]
    public void AForehandThenABackhandAreEachReportedOnceAndAStillPhoneNothing()
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<string> events = Listen(run);
            // Movements go into the same list as the detector's events, so their order against
            // those events is checked too.
            run.Root.MovementController.OnMovement += (client, movement, data) => events.Add(client + " " + movement);
            run.Frames(30);
            Assert.Empty(events);

            Stroke(run, 1f);
            Stroke(run, -1f);
            // For each stroke: enter, the Strength and Swing movements, the strength line with
            // peak and average both 9.81 for a flat 1 g push, then end and Still. Movements carry
            // client -1 here.
            Assert.Equal(new[]
            {
                "drive", "-1 Strength", "-1 Swing", "drive 9.81 9.81", "drive end", "-1 Still",
                "backhand", "-1 Strength", "-1 Swing", "backhand 9.81 9.81", "backhand end", "-1 Still"
            }, events);
        }
    }

    [Fact]
    public void TheGestureSceneShowsTheStrokesAndSubmitReplacesItWithTheApp()
    {
        // These components are made under a scene object in the root before it wakes, and with
        // them the app has no menu state until Return is pressed.
        using (GameRun run = new GameRun(Phone, null, typeof(EntryPoint), typeof(TestTRS), typeof(DebugAccelSpeedValue), typeof(ManagedValueCurve), typeof(RotationTest)))
        {
            Assert.Null(run.State);
            TestTRS scene = run.Root.GetComponentInChildren<TestTRS>();
            Move(run, new Vector3(0f, 6f, 0f), new Vector3(0f, 0f, 1f), 3);
            Assert.True(scene.drive.activeSelf);
            Assert.Equal("9.81", run.Root.GetComponentInChildren<DebugAccelSpeedValue>().accelLabel.text);
            Assert.Equal(run.Root.MovementController.GyroTracker.WindowCount + 1, run.Root.GetComponentInChildren<ManagedValueCurve>().lineRenderer.positions.Length);

            Move(run, Vector3.zero, Vector3.zero, 1);
            Assert.Contains("[label] baseVelocityLabel: 9.81 / 9.81", run.Output);
            Assert.Contains("[label] speedLabel: x : 0.38", run.Output);
            // After the stroke, the drive indicator is still on after five still frames and off
            // after seven.
            run.Frames(4);
            Assert.True(scene.drive.activeSelf);
            run.Frames(2);
            Assert.False(scene.drive.activeSelf);

            Move(run, Vector3.zero, new Vector3(0f, 0f, -1f), 1);
            Assert.True(scene.strength.activeSelf);

            Input.SetKey(KeyCode.Return, true);
            run.Frames(1);
            Assert.IsType<NoWifiState>(run.State);
            Input.SetKey(KeyCode.Return, false);
            run.Frames(2);
            // The scene is gone: a stroke shows nothing, and Return does not start the app again.
            run.TakeOutput();
            Move(run, new Vector3(0f, 6f, 0f), new Vector3(0f, 0f, 1f), 3);
            Move(run, Vector3.zero, Vector3.zero, 5);
            Input.SetKey(KeyCode.Return, true);
            run.Frames(1);
            // Output was cleared before the stroke, so anything printed since then fails this
            // check.
            Assert.Equal("", run.TakeOutput());
            Assert.IsType<DeviceModeSelectionState>(run.State);
        }
    }

    [Fact]
    public void SubmitRaisesPressedOnceOnPressAndOnceOnRelease()
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<bool> edges = new List<bool>();
            run.Root.InputManager.Bindings[InputSlot.Submit].Pressed += edges.Add;
            // Return held for 3 frames and then released for 3 must give exactly one true edge and
            // one false edge.
            Input.SetKey(KeyCode.Return, true);
            run.Frames(3);
            Input.SetKey(KeyCode.Return, false);
            run.Frames(3);
            Assert.Equal(new[] { true, false }, edges);
        }
    }

    private static Touch Finger(int a_id, TouchPhase a_phase, float a_x, float a_y)
    {
        return new Touch { fingerId = a_id, phase = a_phase, position = new Vector2(a_x, a_y) };
    }

    [Fact]
    public void TwoFingersGiveTwoSwipesWithTheirOwnDisplacements()
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<TrackedSwipe> ended = new List<TrackedSwipe>();
            // The SwipeManager sits on its own object, outside the root, and collects swipes as
            // they end.
            new GameObject("Swipes").AddComponent<SwipeManager>().onSwipeEnded += ended.Add;
            Input.SetTouches(Finger(0, TouchPhase.Began, 100f, 100f), Finger(1, TouchPhase.Began, 600f, 300f));
            run.Frames(1);
            // Displacement is end minus start, whatever the Moved positions: finger 0 goes from
            // (100, 100) to (300, 120), giving (200, 20), and finger 1 from (600, 300) to (580,
            // 50), giving (-20, -250).
            Input.SetTouches(Finger(0, TouchPhase.Moved, 200f, 110f), Finger(1, TouchPhase.Moved, 590f, 200f));
            run.Frames(1);
            Input.SetTouches(Finger(0, TouchPhase.Ended, 300f, 120f), Finger(1, TouchPhase.Stationary, 590f, 200f));
            run.Frames(1);
            Input.SetTouches(Finger(1, TouchPhase.Ended, 580f, 50f));
            run.Frames(1);

            Assert.Equal(2, ended.Count);
            Assert.Equal(new Vector2(200f, 20f), ended[0].Displacement);
            Assert.Equal(new Vector2(-20f, -250f), ended[1].Displacement);
            Assert.True(ended[1].Duration >= ended[0].Duration);

            // A finger whose end was missed begins its swipe anew.
            Input.SetTouches(Finger(0, TouchPhase.Began, 100f, 100f));
            run.Frames(1);
            // This Began replaces the first, so the swipe runs from (400, 400) to (450, 400), a
            // displacement of (50, 0).
            Input.SetTouches(Finger(0, TouchPhase.Began, 400f, 400f));
            run.Frames(1);
            Input.SetTouches(Finger(0, TouchPhase.Ended, 450f, 400f));
            run.Frames(1);
            Assert.Equal(new Vector2(50f, 0f), ended[2].Displacement);
        }
    }

    [Fact]
    public void TheSampleWindowKeepsOnlyItsDuration()
    {
        using (GameRun run = new GameRun(Phone))
        {
            GyroSwingTracker tracker = run.Root.MovementController.GyroTracker;
            // After 40 frames of 1/30 s the window holds 15 samples. They span no more than
            // Duration and are less than a frame short of it, so older samples were dropped.
            run.Frames(40);
            Assert.InRange(tracker.SampleWindow.TotalDuration, tracker.Duration - 1f / 30f, tracker.Duration);
            Assert.Equal(15, tracker.WindowCount);
        }
    }

    [Fact]
    public void AThresholdCrossingReportsEnterPeakExitAndTheAverage()
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<string> events = Listen(run);
            List<string> crossing = new List<string>();
            IdleMovement idle = run.Root.MovementController.Detector.Idle;
            // Both handlers print Values[3].World of the nodes they get: first the crossing's
            // start, then its enter, peak and exit nodes.
            idle.Triggered += node => crossing.Add("enter " + Format(node.Value.Values[3].World));
            idle.ThresholdCrossed += (enter, peak, exit, average) => crossing.Add(Format(enter.Value.Values[3].World) + " " + Format(peak.Value.Values[3].World) + " " + Format(exit.Value.Values[3].World));
            // The 0.1 g and 0.5 g pushes read 0.98 and 4.91, and the last frame, at 0, is where
            // the crossing exits.
            foreach (float push in new[] { 0.1f, 0.5f, 0.2f, 0f })
            {
                Move(run, Vector3.zero, new Vector3(0f, 0f, push), 1);
            }
            Assert.Equal(new[] { "enter 0.98", "0.98 4.91 0.00" }, crossing);
            Assert.Equal(new[] { "drive", "drive 4.91 3.43", "drive end" }, events);
        }
    }

    [Fact]
    public void AStrokeBelowTheMarginIsNotReported()
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<string> events = Listen(run);
            // A 0.15 g push held for three frames stays below the margin and reports nothing.
            Move(run, Vector3.zero, new Vector3(0f, 0f, 0.15f), 3);
            Move(run, Vector3.zero, Vector3.zero, 2);
            Assert.Empty(events);
        }
    }

    [Theory]
    [InlineData(0.75f, 0.75f, "backhand")]
    [InlineData(3f, 0.5f, "drive")]
    public void TheMarginsChangeWhichSideStarts(float a_backhandMargin, float a_forehandMargin, string a_side)
    {
        using (GameRun run = new GameRun(Phone))
        {
            List<string> events = Listen(run);
            run.Root.MovementController.Detector.SetMarginForwardVectorThresholds(a_backhandMargin, a_forehandMargin);
            // A swing back, then the stroke.
            Move(run, Vector3.zero, new Vector3(0f, 0f, -0.15f), 2);
            Move(run, Vector3.zero, new Vector3(0f, 0f, 1f), 3);
            Move(run, Vector3.zero, Vector3.zero, 2);
            // Strength lines hold decimals, so dropping entries with a dot leaves only the side
            // that started and its end. Margins of 0.75 each let the back swing start a backhand,
            // while 3 for the backhand and 0.5 for the forehand give the push to a drive.
            Assert.Equal(new[] { a_side, a_side + " end" }, events.FindAll(e => !e.Contains(".")));
        }
    }
}
