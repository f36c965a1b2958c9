/*
 * Plays matches in several control modes by feeding simulated input, and checks how strokes are
 * detected and struck. The helpers start a match and record each Action that the human player
 * raises as a ServeSide. They also run frames until the returning ball can be hit, and feed
 * touches, gyro motion or camera hot-spot activity. The drag tests cover the serve toss and an
 * aimed return. The phone test covers the timing score and the tips that pause play. The motion
 * tests cover spot weighting, a half-second cool-down and the order of calibration steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Game;

public class SwingTests
{
    private static GameRun StartMatch(string a_mode)
    {
        // Pressing Continue once moves past the first screen of the given mode.
        GameRun run = new GameRun(a_mode);
        run.Press("Continue");
        return run;
    }

    private static TennisGameMode Match(GameRun a_run)
    {
        return a_run.Root.gameManager.GetGameMode<TennisGameMode>();
    }

    /// <summary>
    /// The strokes the human swings from now on.
    /// </summary>
    private static List<ServeSide> Swings(GameRun a_run)
    {
        List<ServeSide> swings = new List<ServeSide>();
        // Only actions whose parameter is the human player are counted. The side comes boxed as an
        // int in extraParameter, so it is cast through int. Swings made before this call are not
        // recorded.
        a_run.Root.InputManager.AddEventListener("Action", a => { if (a.parameter as Player == Match(a_run).player) swings.Add((ServeSide)(int)a.extraParameter); });
        return swings;
    }

    /// <summary>
    /// Runs frames until the ball coming back is within the human's reach.
    /// </summary>
    private static void UntilInReach(GameRun a_run)
    {
        TennisGameMode match = Match(a_run);
        // The loop stops when the human is active, the ball is no longer held for a serve and it
        // can be shot from the player's position, or after 400 frames.
        for (int i = 0; i < 400 && !(match.player.isHumanAndActive && !match.ball.ready && match.ball.IsShootable(match.player.transform.position, false)); i++)
        {
            a_run.Frames(1);
        }
    }

    private static void Finger(GameRun a_run, TouchPhase a_phase, float a_x, float a_y)
    {
        // Each call replaces the whole touch set with a single finger 0 and then advances one
        // frame.
        Input.SetTouches(new Touch { fingerId = 0, phase = a_phase, position = new Vector2(a_x, a_y) });
        a_run.Frames(1);
    }

    /// <summary>
    /// The phone pushed along (1) or against (-1) its forward axis while turning, then at rest.
    /// </summary>
    private static void Stroke(GameRun a_run, float a_side)
    {
        // Three frames of turning at 6 around the y axis, with acceleration along z signed by the
        // side, are followed by two still frames that end the gesture.
        Input.gyro.rotationRate = new Vector3(0f, 6f * a_side, 0f);
        Input.gyro.userAcceleration = new Vector3(0f, 0f, a_side);
        a_run.Frames(3);
        Input.gyro.rotationRate = Input.gyro.userAcceleration = Vector3.zero;
        a_run.Frames(2);
    }

    private static void Spike(GameRun a_run, string a_part, float a_activity)
    {
        // The activity lasts for one frame and is then reset to zero, so it reads as a single
        // spike.
        HotSpot.Feed(a_part, a_activity);
        a_run.Frames(1);
        HotSpot.Feed(a_part, 0f);
    }

    [Fact]
    public void ADragTowardTheFarLeftCornerSendsTheBallThereAndAShortDragDoesNotSwingNorStrikeTheToss()
    {
        using (GameRun run = StartMatch("DragGameMode"))
        {
            run.FramesUntil<SoloServiceState>(400);
            Player human = Match(run).player;
            Ball ball = Match(run).ball;
            // A toss that a short drag does not strike lands back in the hand.
            run.Swipe(1f, 1f);
            Assert.True(ball.serviceInFlight);
            run.Frames(90);
            Assert.False(ball.serviceInFlight);
            // Dragged far aside, the arrow turns no further than toward the court's near left corner.
            Finger(run, TouchPhase.Began, 640f, 100f);
            Assert.True(ball.serviceInFlight && ball.ready);
            Finger(run, TouchPhase.Moved, 40f, 110f);
            Transform arrow = (human.controller as DragController).arrowFeedback.transform;
            // The limit is the angle from world right to the line from the player to a point 3
            // units beyond the court's bottom-left z.
            float limit = Vector3.Angle(Vector3.right, new Vector3(0f, 0f, human.court.botLeft.z - 3f) - human.transform.position);
            // The arrow's turn away from its local forward must equal that limit to 2 decimals,
            // even though the drag went much further.
            Assert.Equal(limit, Vector3.Angle(Vector3.forward, arrow.localRotation * Vector3.forward), 2);
            Finger(run, TouchPhase.Ended, 560f, 500f);
            // The touch set is cleared so that no finger stays down into the rally.
            Input.SetTouches();

            List<ServeSide> swings = Swings(run);
            // A swipe about 22.4 long, √(10² + 20²), is too short to count as a swing.
            run.Swipe(-10f, 20f);
            Assert.Empty(swings);
            UntilInReach(run);
            run.Swipe(-10f, 380f);
            Assert.Single(swings);
            // The score is (length − 46) / 360. Here the length is √144500 ≈ 380.13, so the score
            // is 334.13 / 360 ≈ 0.928.
            Assert.Equal((new Vector2(-10f, 380f).magnitude - 46f) / 360f, human.controller.m_timingScore, 2);
            Vector3 marker = human.controller.marker.transform.position;
            Vector3 landing = ball.strikePoint;
            // The landing point must be inside the court, past the service line, and on the far
            // left side, below z = −5.
            Assert.True(human.court.IsInside(landing) && landing.x > CourtArea.ServiceLine && landing.z < -5f, landing.ToString());
            // The marker shows where the ball will land, to 1 decimal place.
            Assert.Equal(landing.x, marker.x, 1);
            Assert.Equal(landing.z, marker.z, 1);
        }
    }

    [Fact]
    public void ADragBegunUnderTheTossStrikesItOnceAtItsEnd()
    {
        using (GameRun run = StartMatch("DragGameMode"))
        {
            run.FramesUntil<SoloServiceState>(400);
            Ball ball = Match(run).ball;
            run.Swipe(1f, 1f);
            List<ServeSide> swings = Swings(run);
            // The drag begins while the toss is in the air and the ball is still ready.
            Finger(run, TouchPhase.Began, 640f, 100f);
            Assert.True(ball.serviceInFlight && ball.ready);
            // Releasing at (630, 480) strikes the toss once, so the ball stops being ready.
            Finger(run, TouchPhase.Ended, 630f, 480f);
            Input.SetTouches();
            Assert.Single(swings);
            Assert.False(ball.ready);
        }
    }

    [Fact]
    public void APhoneSwingReturnsTheBallAndTheHardCourtsTipsPausePlayOnceForEachSide()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            // The terms, the first court (the Hard court) and the first character.
            for (int i = 0; i < 3; i++)
            {
                run.Press("Continue");
            }
            // This Continue press passes the accelerometer mode as its argument.
            run.Press("Continue", "TennisAcceleroGameMode");
            run.Frames(1);
            run.Press("Continue");
            run.FramesUntil<SoloServiceState>(400);
            TennisGameMode match = Match(run);
            AccelerometerController phone = match.player.controller as AccelerometerController;
            // When the idle threshold is crossed, the timing score is set to 0.5.
            run.Root.MovementController.Detector.Idle.ThresholdCrossed(null, null, null, 3f);
            Assert.Equal(0.5f, phone.m_timingScore);
            // Two strokes 20 frames apart get the serve going, and the match is then in the play
            // state.
            Stroke(run, 1f);
            run.Frames(20);
            Stroke(run, 1f);
            Assert.IsType<TennisPlayState>(run.State);

            UntilInReach(run);
            // The first return the human can reach shows the backhand tip.
            Assert.Contains("[label] title: Backhand", run.TakeOutput());
            Vector3 held = match.ball.transform.position;
            List<ServeSide> swings = Swings(run);
            // While the tip is open, the ball stays where it is for 10 frames and no swing is
            // taken.
            run.Frames(10);
            Assert.Equal(held, match.ball.transform.position);
            Assert.Empty(swings);
            run.Press("DismissCurrentPopup");
            // After the tip is dismissed, a stroke with side 1 plays a forehand, hits it perfectly
            // and ends the human's turn.
            Stroke(run, 1f);
            Assert.Equal(new[] { ServeSide.FOREHAND }, swings);
            Assert.False(match.player.isHumanAndActive);
            Assert.Equal(BallValues.HitSweetLevel.Perfect, match.ball.sweetLevel);

            // A drive strength of 1.5, 1.5 raises the timing score to 0.99.
            run.Root.MovementController.Detector.Drive.OnStrength(1.5f, 1.5f);
            Assert.Equal(0.99f, phone.m_timingScore);
            UntilInReach(run);
            Assert.Equal(ServeSide.FOREHAND, match.player.shootType);
            // The forehand tip shows up on the next return.
            Assert.Contains("[label] title: Forehand", run.TakeOutput());
            run.Press("DismissCurrentPopup");
            Stroke(run, 1f);
            // By the third return both tips have been shown, so no title appears. The ball can be
            // hit, and the match stays enabled.
            UntilInReach(run);
            Assert.True(match.player.isHumanAndActive && match.ball.IsShootable(match.player.transform.position, false));
            Assert.DoesNotContain("title:", run.TakeOutput());
            Assert.True(match.enabled);
        }
    }

    [Fact]
    public void ACameraSpikeOnTheLeftSpotPlaysABackhandWithItsWeight()
    {
        using (GameRun run = StartMatch("MotionGameMode"))
        {
            run.Press("Continue");
            run.FramesUntil<MotionServiceState>(400);
            TennisGameMode match = Match(run);
            List<ServeSide> swings = Swings(run);
            run.Root.inputModule.flap = 1f;
            // A left spike of 0.004 during the service starts play within 60 frames.
            Spike(run, "left", 0.004f);
            // The body strip takes what is left by two spots of the minimum size.
            MotionGameplayPanel panel = run.Root.uiManager.GetPanel("MotionGameplayPanel") as MotionGameplayPanel;
            Assert.Equal(0.1f, panel.leftSpot.size.x, 4);
            Assert.Equal(0.95f, panel.rightSpot.position2D.x, 4);
            Assert.Equal(0.6f, panel.stretchWidth.relativeSize.x, 4);
            run.FramesUntil<TennisPlayState>(60);

            UntilInReach(run);
            swings.Clear();
            // A left spike of 0.0002 is too weak to swing.
            Spike(run, "left", 0.0002f);
            Assert.Empty(swings);
            // Another left spike of 0.004 plays a single backhand.
            Spike(run, "left", 0.004f);
            Assert.Equal(new[] { ServeSide.BACKHAND }, swings);
            // The strength traces as (0.0002 + 0.004) / 4 = 0.00105, minus 0.0008 gives 0.00025,
            // and divided by 0.0004 gives 0.625.
            Assert.Equal(((0.0002f + 0.004f) / 4f - 0.0008f) / 0.0004f, match.player.controller.ComputeStrength(), 3);
            Assert.False(match.player.isHumanAndActive);
        }
    }

    [Fact]
    public void AHotSpotActivatesAtMostOnceEveryHalfSecond()
    {
        using (GameRun run = new GameRun("MotionGameMode"))
        {
            List<float> times = new List<float>();
            // Every Action is logged with its time, whichever player raised it.
            run.Root.InputManager.AddEventListener("Action", a => times.Add(Time.time));
            run.Frames(10);
            // The right spot is fed and never reset, so it stays active for all 60 frames.
            HotSpot.Feed("right", 0.004f);
            run.Frames(60);
            // Steady activity gives exactly four actions, each more than half a second after the
            // one before.
            Assert.Equal(4, times.Count);
            for (int i = 1; i < times.Count; i++)
            {
                Assert.True(times[i] - times[i - 1] > 0.5f);
            }
        }
    }

    [Fact]
    public void TheCalibrationPassesItsStepsInOrderThenGoesOnToTheIntroASecondLater()
    {
        using (GameRun run = StartMatch("MotionGameMode"))
        {
            TennisCalibrationState calibration = Assert.IsType<TennisCalibrationState>(run.State);
            // The right spot alone does not complete the first step, even after 30 frames.
            HotSpot.Feed("right", 0.002f);
            run.Frames(30);
            Assert.Equal(0, calibration.indexOfSteps);
            // The right spot is still fed, so feeding the left spot completes both steps within
            // two frames.
            HotSpot.Feed("left", 0.002f);
            run.Frames(2);
            Assert.Equal(2, calibration.indexOfSteps);
            // The state stays on calibration for 28 more frames and then reaches the intro within
            // four frames.
            run.Frames(28);
            Assert.Same(calibration, run.State);
            run.FramesUntil<TennisIntroState>(4);
        }
    }

    [Fact]
    public void ACalibrationStepIsRefusedWhileItsBallIsLow()
    {
        using (GameRun run = StartMatch("MotionGameMode"))
        {
            TennisCalibrationState calibration = Assert.IsType<TennisCalibrationState>(run.State);
            TennisCalibrationPanel panel = run.Root.uiManager.GetPanel("TennisCalibrationPanel") as TennisCalibrationPanel;
            // The left spot is fed while the panel's left ball is still low.
            HotSpot.Feed("left", 0.002f);
            int lowFrames = 0;
            while (!panel.IsLeftBallHigh())
            {
                lowFrames++;
                run.Frames(1);
            }
            // While the left ball is low, the step does not advance.
            Assert.Equal(0, calibration.indexOfSteps);
            run.Frames(1);
            // One frame after the ball is high, the first step completes. Getting there took more
            // than 10 frames.
            Assert.Equal(1, calibration.indexOfSteps);
            Assert.True(lowFrames > 10);
        }
    }
}
