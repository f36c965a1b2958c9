/*
 * Plays multiplayer matches between the TV app and two phone apps, and checks states, results,
 * swings and disconnects on both sides. Each PhoneProcess runs dotnet on Host.dll in phone mode,
 * writes text commands to its standard input and reads its standard output; counts of logged state
 * lines show how far that phone has got. Until steps everything a frame at a time until a
 * condition holds, and StartMatch builds the room and a match on a fresh port. Tests that start
 * phones call Stop in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;
using Game;

/// <summary>
/// The TV runs here; each phone is a Host process on the loopback room, stepped frame by frame
/// with it: the phones' frames first, then the TV's.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// m_steps counts the frames asked of the phone and m_stepsDone the frames it has finished.
    /// Both, and m_output, are guarded by the lock on m_output, which is also the monitor Frame
    /// waits on.
    /// </summary>
    private sealed class PhoneProcess : IDisposable
    {
        private readonly Process m_process;
        private readonly StringBuilder m_output = new StringBuilder();
        private int m_steps;
        private int m_stepsDone;

        internal PhoneProcess()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            start.ArgumentList.Add("phone");
            start.ArgumentList.Add(Path.Combine(Path.GetTempPath(), "tennis-phone-" + Guid.NewGuid().ToString("N") + ".txt"));
            m_process = Process.Start(start);
            // Lines arrive on another thread, so the handler works under the lock, and PulseAll
            // wakes a waiting Frame to recheck its count.
            m_process.OutputDataReceived += (sender, line) =>
            {
                lock (m_output)
                {
                    m_output.AppendLine(line.Data);
                    // A line is echoed once the lines before it are done.
                    m_stepsDone += line.Data == "> frames 0" ? 1 : 0;
                    System.Threading.Monitor.PulseAll(m_output);
                }
            };
            m_process.BeginOutputReadLine();
        }

        internal string Output
        {
            get { lock (m_output) { return m_output.ToString(); } }
        }

        internal int Count(string a_text)
        {
            string output = Output;
            int count = 0;
            // Each search starts one character past the last match, so overlapping matches are
            // counted too. The search runs on one snapshot of the output.
            for (int at = output.IndexOf(a_text); at >= 0; at = output.IndexOf(a_text, at + 1))
            {
                count++;
            }
            return count;
        }

        internal void Send(params string[] a_lines)
        {
            foreach (string line in a_lines)
            {
                m_process.StandardInput.WriteLine(line);
            }
            m_process.StandardInput.Flush();
        }

        internal void Frame()
        {
            // The phone runs one frame, then the zero-frame command, whose echo appears once that
            // frame is done. The wait repeats until that echo is counted, and fails after 10
            // seconds without one, showing everything the phone had printed.
            Send("frames 1", "frames 0");
            lock (m_output)
            {
                m_steps++;
                while (m_stepsDone < m_steps)
                {
                    Assert.True(System.Threading.Monitor.Wait(m_output, 10000), "the phone stopped: " + m_output);
                }
            }
        }

        /// <summary>
        /// A forehand (1) or a backhand (-1): the phone turned and pushed for 3 frames, then still.
        /// </summary>
        internal void Stroke(int a_side)
        {
            Send("gyro 0 " + 6 * a_side + " 0 0 0 " + a_side);
        }

        public void Dispose()
        {
            // Closing input ends the command stream, and a phone not gone after five seconds is
            // killed.
            m_process.StandardInput.Close();
            if (!m_process.WaitForExit(5000))
            {
                m_process.Kill();
            }
        }
    }

    private GameRun m_tv;
    /// <summary>
    /// Empty until StartMatch, so Frames and Stop do nothing for phones in the test that starts
    /// none.
    /// </summary>
    private PhoneProcess[] m_phones = new PhoneProcess[0];

    /// <summary>
    /// Frames until the condition holds, at most that many.
    /// </summary>
    private void Until(Func<bool> a_condition, int a_maxFrames)
    {
        for (int i = 0; i < a_maxFrames && !a_condition(); i++)
        {
            Frames(1);
        }
        // The message reads both phones, so Until needs them started; the TV's output is left out
        // once the TV is gone.
        Assert.True(a_condition(), m_phones[0].Output + "\n=====\n" + m_phones[1].Output + "\n=====\n" + (m_tv == null ? "" : m_tv.Output));
    }

    private void Frames(int a_count)
    {
        for (int i = 0; i < a_count; i++)
        {
            foreach (PhoneProcess phone in m_phones)
            {
                phone.Frame();
            }
            if (m_tv != null)
            {
                m_tv.Frames(1);
            }
        }
    }

    /// <summary>
    /// A forehand of that phone: pushed for 3 frames, then still for 3.
    /// </summary>
    private void Stroke(PhoneProcess a_phone)
    {
        a_phone.Stroke(1);
        Frames(3);
        a_phone.Stroke(0);
        Frames(3);
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port, which is read back and then released
        // for the room.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The TV's room with two phones, joined one after the other and ready: their match is at
    /// its first serve, which the first phone's player makes.
    /// </summary>
    private TennisMultiGameMode StartMatch()
    {
        // Set before the TV run and the phone processes are made; the phones inherit it from this
        // process's environment.
        Environment.SetEnvironmentVariable("TENNIS_ROOM", "127.0.0.1:" + FreePort());
        m_tv = new GameRun("MenuGameMode");
        m_phones = new[] { new PhoneProcess(), new PhoneProcess() };
        // Phones join one at a time, each waited on until its ready check is logged, which fixes
        // their order.
        foreach (PhoneProcess phone in m_phones)
        {
            phone.Send("event UseAsController");
            Until(() => phone.Count("DeviceReadyCheckState (4)") == 1, 60);
        }
        foreach (PhoneProcess phone in m_phones)
        {
            // Both phones press ready, run a frame and continue; the TV must then reach its intro
            // with the second phone waiting.
            phone.Send("event ReadyPressed", "frames 1", "event Continue");
        }
        Until(() => m_tv.State is MultiIntroState && m_phones[1].Count("WaitingForTvState (5)") == 1, 10);
        m_tv.Press("Next");
        Until(() => m_tv.State is MultiServiceState && m_phones[1].Count("DeviceGameplayState (6)") == 1, 120);
        return m_tv.Root.gameManager.GetGameMode<TennisMultiGameMode>();
    }

    private void Stop()
    {
        foreach (PhoneProcess phone in m_phones)
        {
            phone.Dispose();
        }
        if (m_tv != null)
        {
            m_tv.Dispose();
        }
    }

    [Fact]
    public void TwoPhonesPlayAMatchAgainOnceBothAskAndOneGoesBackToTheRoom()
    {
        try
        {
            TennisMultiGameMode match = StartMatch();
            // Seven points for the first player leave the match one point from its end, so the
            // rally below decides it.
            for (int i = 0; i < 7; i++)
            {
                match.AddPoint(match.player);
            }
            // The first phone tosses the ball and strikes it; the other one does not return it.
            Stroke(m_phones[0]);
            Frames(6);
            Stroke(m_phones[0]);
            // The second phone never swings, so this point ends the match, and the TV's result
            // must name Max the winner.
            Until(() => m_tv.State is MultiResultState && m_phones[1].Count("DeviceResultState (7)") == 1, 400);
            Assert.Contains("[label] resultLabel: Max wins!", m_tv.Output);

            // One phone asking again is not enough: the TV stays on its result until both phones
            // ask.
            m_phones[0].Send("event PlayAgain");
            Frames(3);
            Assert.IsType<MultiResultState>(m_tv.State);
            m_phones[1].Send("event PlayAgain");
            Until(() => m_tv.State is TennisBeginState && m_phones[1].Count("DeviceGameplayState (6)") == 2, 10);
            Assert.False(match.IsMatchOver());

            // The forced state change ends the replay, and the first phone reaches its result
            // again before going Back.
            match.GetCurrentState().ChangeState(4);
            Until(() => m_phones[0].Count("DeviceResultState (7)") == 2, 10);
            m_phones[0].Send("event Back");
            Until(() => m_tv.State is TvRoomState && m_phones[1].Count("WaitingForPlayersState (3)") == 3, 10);
            Assert.Contains("[sound] GoBackToRoom", m_phones[1].Output);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void APhoneLeavingMidMatchOrAtTheResultSendsTheTvAndTheOtherPhoneBackToTheRoom()
    {
        try
        {
            StartMatch();
            // Disposing ends a phone mid-match; its replacement is a fresh process that has not
            // joined.
            m_phones[0].Dispose();
            m_phones[0] = new PhoneProcess();
            Until(() => m_tv.State is TvRoomState && m_phones[1].Count("DeviceReadyCheckState (4)") == 2, 20);

            // A new phone joins, and the new match ends at its result when that phone leaves.
            m_phones[0].Send("event UseAsController");
            Until(() => m_phones[0].Count("DeviceReadyCheckState (4)") == 1, 60);
            foreach (PhoneProcess phone in m_phones)
            {
                phone.Send("event ReadyPressed", "frames 1", "event Continue");
            }
            Until(() => m_tv.State is MultiIntroState && m_phones[0].Count("WaitingForTvState (5)") == 1, 10);
            Assert.NotEqual(m_tv.Root.gameManager.session.GetPlayer(0).name, m_tv.Root.gameManager.session.GetPlayer(1).name);
            m_tv.Press("Next");
            Until(() => m_tv.State is MultiServiceState && m_phones[0].Count("DeviceGameplayState (6)") == 1, 120);
            // Forced on from the serve, the new match must bring the new phone to its result.
            m_tv.State.ChangeState(4);
            Until(() => m_phones[0].Count("DeviceResultState (7)") == 1, 10);
            m_phones[0].Dispose();
            m_phones[0] = new PhoneProcess();
            Until(() => m_tv.State is TvRoomState && m_phones[1].Count("DeviceReadyCheckState (4)") == 3, 20);
            Assert.Single(m_tv.Root.gameManager.session.players);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void EachPhonesSwingReachesOnlyItsPlayerAndAPhoneThatLosesTheRoomHasNoNetwork()
    {
        try
        {
            TennisMultiGameMode match = StartMatch();
            List<string> received = new List<string>();
            // Movement reports are keyed by the sender's playerId, read from the session's players
            // 0 and 1.
            m_tv.Root.MovementController.OnMovement += (client, type, data) => received.Add(client + " " + type);
            List<Player> swung = new List<Player>();
            m_tv.Root.InputManager.AddEventListener("Action", action => swung.Add(action.parameter as Player));
            int[] ids = { m_tv.Root.gameManager.session.GetPlayer(0).playerId, m_tv.Root.gameManager.session.GetPlayer(1).playerId };

            // The second phone's forehand reaches only its own id and only its player, the match's
            // opponent.
            Stroke(m_phones[1]);
            Assert.Contains(ids[1] + " Forehand", received);
            Assert.DoesNotContain(ids[0] + " Forehand", received);
            Assert.Equal(new[] { match.opponent }, swung);
            Stroke(m_phones[0]);
            // The first phone's stroke arrives as a Service, its player holding the first serve.
            Assert.Contains(ids[0] + " Service", received);
            Assert.Equal(new[] { match.opponent, match.player }, swung);

            // With the TV gone, each phone must log NoWifiState a second time, the first having
            // come at its start.
            m_tv.Dispose();
            m_tv = null;
            Until(() => m_phones[0].Count("NoWifiState (0)") == 2 && m_phones[1].Count("NoWifiState (0)") == 2, 10);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void ALockSetsTheStrengthOfTheNextShotOnly()
    {
        try
        {
            TennisMultiGameMode match = StartMatch();
            float sensitivity = -1f;
            m_tv.Root.MovementController.OnMovement += (client, type, data) => sensitivity = type == InputEventType.Shot ? data.Sensitivity : sensitivity;
            Stroke(m_phones[0]);
            // Mathf.Lerp maps a sensitivity of 0..1 onto 0.1..0.8, so a sensitivity of 0.5 locks a
            // strength of 0.45.
            float locked = Mathf.Lerp(0.1f, 0.8f, sensitivity);
            Assert.Equal(locked, match.player.controller.ComputeStrength());

            // The strike, read before the stroke ends and locks again.
            m_phones[0].Stroke(1);
            Frames(2);
            // Two frames into the next stroke, the strike point's x lies that share of the way
            // from botCenter.x to midCenter.x, to 3 decimals; with 0.45 it is 45% of the way.
            Assert.Equal(Mathf.Lerp(match.player.court.botCenter.x, match.player.court.midCenter.x, locked), match.ball.strikePoint.x, 3);
            Assert.NotEqual(locked, match.player.controller.ComputeStrength());
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void TheSwingMarginsFollowTheTurnTheTvReports()
    {
        using (GameRun phone = new GameRun("MenuDeviceGameMode"))
        {
            // A lone phone run is put straight into state 6, the id its log gives
            // DeviceGameplayState.
            phone.State.ChangeState(6);
            phone.Frames(1);
            List<string> strokes = new List<string>();
            phone.Root.MovementController.Detector.Drive.OnEnter += (x, y) => strokes.Add("forehand");
            foreach (string ballSide in new[] { "BACKHAND", "FOREHAND" })
            {
                // The TV's state message is handed to the phone's room as if it came from TvId.
                phone.Root.NetworkManager.TennisRoom.Receive(NetworkManager.TvId, "OnTennisState 0 False True " + ballSide);
                // A light forehand push, 0.3 g: past the forehand margin only when the ball comes to it.
                Input.gyro.rotationRate = new Vector3(0f, 6f, 0f);
                Input.gyro.userAcceleration = new Vector3(0f, 0f, 0.3f);
                phone.Frames(3);
                Input.gyro.rotationRate = Vector3.zero;
                Input.gyro.userAcceleration = Vector3.zero;
                phone.Frames(3);
                // The side is added after its round's frames, so a forehand logged in a round
                // comes just before that round's side.
                strokes.Add(ballSide);
            }
            Assert.Equal(new[] { "BACKHAND", "forehand", "FOREHAND" }, strokes);
        }
    }
}
