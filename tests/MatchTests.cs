/*
 * Plays single-player tennis through GameRun, either from the menus or straight in TennisGameMode,
 * and checks serves, faults, bounces, outs, scoring, the computer's aim and ball speed.
 * StartOnServe brings a fresh run to the first serve, and Match fetches the match from the run's
 * game manager. Input given by Press, Swipe or the touch loop only takes effect in the frames run
 * after it, so each assertion follows those frames.
 */
using UnityEngine;
using Xunit;

public class MatchTests
{
    // A long swipe up and to the left sends the first serve into its box; one straight up misses it.
    private const float ServeInX = -80f;
    private const float ServeInY = 400f;

    private static GameRun StartOnServe()
    {
        GameRun run = new GameRun("TennisGameMode");
        run.Press("Continue");
        run.FramesUntil<SoloServiceState>(400);
        return run;
    }

    private static TennisGameMode Match(GameRun a_run)
    {
        return a_run.Root.gameManager.GetGameMode<TennisGameMode>();
    }

    [Fact]
    public void AMatchFromTheMenusEndsWithTheWinnerAndCanBePlayedAgainOrLeft()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            // Four Continue presses walk the menus to TennisWelcomeState with the default court
            // and character, and the extra frame lets the last change apply.
            for (int i = 0; i < 4; i++)
            {
                run.Press("Continue");
            }
            run.Frames(1);
            Assert.IsType<TennisWelcomeState>(run.State);
            run.Press("Continue");
            run.FramesUntil<TennisIntroState>(2);
            run.FramesUntil<TennisBeginState>(200);
            run.FramesUntil<SoloServiceState>(200);
            Assert.Contains("countdown: 1", run.Output);

            TennisGameMode match = Match(run);
            Player human = match.player;
            bool fingerDown = false;
            // At most 40000 frames, about 22 minutes at 1/30 s each, for the human's finger to
            // play until a result state shows.
            for (int frame = 0; frame < 40000 && !(run.State is ATennisResultState); frame++)
            {
                // The human serves with a swipe and swings at every ball within its reach.
                bool canSwing = human.isHumanAndActive && (match.ball.ready ? run.State is SoloServiceState : match.ball.IsShootable(human.transform.position, false));
                // While the ball is ready the human may swing only in SoloServiceState; otherwise
                // only once IsShootable puts the ball in reach of the human's position.
                Vector2 finger = new Vector2(640f, 100f);
                if (!fingerDown)
                {
                    Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = finger });
                }
                else if (canSwing)
                {
                    Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = finger + new Vector2(ServeInX, ServeInY) });
                }
                else
                {
                    Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = finger });
                }
                // Trace: a lifted finger touches down (Began); a finger that is down with no swing
                // stays down (Stationary); a finger that is down with a swing lifts with the
                // serve-in offset (Ended). So every swing is one whole swipe, and a swing never
                // comes on the frame the finger goes down.
                fingerDown = !fingerDown || !canSwing;
                run.Frames(1);
            }
            Input.SetTouches();

            Assert.IsType<ATennisResultState>(run.State);
            Assert.True(match.IsMatchOver());
            Assert.Contains("[sound] SFX_Shoot", run.Output);
            Assert.Contains(" wins!", run.Output);

            run.Press("PlayAgain");
            Assert.IsType<TennisBeginState>(run.State);
            Assert.False(match.IsMatchOver());
            // The begin state is moved on by hand, with no rally played, and BackToMenu then
            // returns the app to TosState.
            match.GetCurrentState().ChangeState(4);
            run.Frames(1);
            run.Press("BackToMenu");
            run.Frames(1);
            Assert.IsType<TosState>(run.State);
        }
    }

    [Fact]
    public void AFaultGivesASecondServeAndTwoGiveThePointToTheReceiverWhoServesNext()
    {
        using (GameRun run = StartOnServe())
        {
            TennisGameMode match = Match(run);
            // The straight-up swipe faults, and the ball goes through TennisPlayState and back to
            // a serve.
            run.Swipe(0f, ServeInY);
            run.FramesUntil<TennisPlayState>(5);
            run.FramesUntil<SoloServiceState>(200);
            // One swing counted and the ball still with the human mark the second serve of the
            // same point.
            Assert.Equal(1, match.player.swingCounter);
            Assert.Same(match.player, match.ball.holder);

            run.Swipe(0f, ServeInY);
            // The second fault ends the point: raw points are 0 for the human and 1 for the
            // computer.
            run.FramesUntil<TennisDisplayScoreState>(200);
            Assert.Equal(0, match.gameScore.huPlayer.Points);
            Assert.Equal(1, match.gameScore.huOpponent.Points);
            // The score stays on screen until the next serve.
            GameObject scorePanel = run.Root.GetComponentInChildren<DisplayScorePanel>().gameObject;
            Assert.True(scorePanel.activeSelf);
            run.FramesUntil<SoloServiceState>(200);
            Assert.False(scorePanel.activeSelf);
            Assert.Same(match.opponent, match.ball.holder);
        }
    }

    [Fact]
    public void ABallNotReturnedBouncesTwiceAndABallLandingOffTheCourtIsOut()
    {
        using (GameRun run = StartOnServe())
        {
            TennisGameMode match = Match(run);
            match.opponent.controller.enabled = false;
            run.Swipe(ServeInX, ServeInY);
            run.FramesUntil<TennisDisplayScoreState>(300);
            // TakeOutput clears the text, so the Out check below sees only the second point.
            Assert.Contains("floatingText: 2nd Bounce", run.TakeOutput());
            Assert.Equal(1, match.gameScore.huPlayer.Points);

            run.FramesUntil<SoloServiceState>(200);
            run.Swipe(ServeInX, ServeInY);
            for (int i = 0; i < 300 && match.ball.ReboundCount == 0; i++)
            {
                run.Frames(1);
            }
            // Once the serve has bounced, the computer hits it with (-40, 0.2, 0) from where the
            // ball is, sending it off the court.
            match.ball.ApplyShot(match.opponent, match.ball.transform.position, new Vector3(-40f, 0.2f, 0f));
            run.FramesUntil<TennisDisplayScoreState>(300);
            Assert.Contains("floatingText: Out", run.Output);
            Assert.Equal(2, match.gameScore.huPlayer.Points);
        }
    }

    [Fact]
    public void PointsGoThroughDeuceAndAdvantageToAGameAndTwoGamesWinTheMatch()
    {
        using (GameRun run = new GameRun("TennisGameMode"))
        {
            TennisGameMode match = Match(run);
            // OnSetScoresInView rewrites the raw counts in place into the called score, and the
            // test takes lastServiceIsAdvantage as the sign that the point finished the game.
            string[] calls = new string[8];
            Player[] winners = { match.player, match.opponent, match.player, match.opponent, match.player, match.opponent, match.player, match.player };
            for (int i = 0; i < winners.Length; i++)
            {
                match.AddPoint(winners[i]);
                string player = match.gameScore.huPlayer.Points.ToString();
                string opponent = match.gameScore.huOpponent.Points.ToString();
                match.OnSetScoresInView(ref player, ref opponent);
                calls[i] = match.lastServiceIsAdvantage ? "GAME" : player + "-" + opponent;
            }
            Assert.Equal(new[] { "15-0", "15-15", "30-15", "30-30", "40-30", "40-40", "AD-40", "GAME" }, calls);
            Assert.Equal(0, match.lastServicePlayerIndex);
            Assert.False(match.IsMatchOver());

            for (int i = 0; i < 4; i++)
            {
                match.AddPoint(match.opponent);
            }
            Assert.Equal(1, match.lastServicePlayerIndex);
            Assert.False(match.IsMatchOver());
            for (int i = 0; i < 4; i++)
            {
                match.AddPoint(match.player);
            }
            Assert.True(match.IsMatchOver());
            // One entry per game, true where the human won: the first and the third, so two games
            // take the match.
            Assert.Equal(new[] { true, false, true }, match.gameScore.huPlayer.WonPoints);
        }
    }

    [Fact]
    public void TheComputerAimsInsideTheHumansCourt()
    {
        using (GameRun run = new GameRun("TennisGameMode"))
        {
            TennisGameMode match = Match(run);
            run.Frames(1);
            // The human's positions sweep x from -30 to -3 and z from -14 to 14, and a failing
            // target is printed with the assertion.
            for (int i = 0; i < 200; i++)
            {
                match.player.transform.position = new Vector3(-30f + i % 28, 0f, -14f + i % 29);
                Vector3 target = match.opponent.controller.FindTargetPosition(false);
                Assert.True(match.opponent.court.IsInside(target), target.ToString());
            }
        }
    }

    [Fact]
    public void TheBallTakesTheCourtsDifficultySpeedUnlessTheSpeedOverrideIsOn()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            Game.GameSetupData setup = run.Root.GameDataManager;
            setup.SelectedField = setup.GetFieldAt(2);
            run.Root.gameManager.SwitchMode("TennisGameMode");
            Assert.Equal(setup.speeds[3], Match(run).ball.speedFactor);

            setup.SpeedOverride = 1.5f;
            // Turning the override off and on again still leaves 1.5 in force for the next match.
            setup.SpeedOverride = 0f;
            setup.SpeedOverride = 1.5f;
            run.Root.gameManager.SwitchMode("TennisGameMode");
            Assert.Equal(1.5f, Match(run).ball.speedFactor);
        }
    }
}
