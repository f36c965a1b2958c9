using System;
using System.Collections.Generic;
using System.Globalization;
using Game;

/// <summary>
/// The TV's room, seen from both sides. The phone sends its join, its start and calibration
/// requests, its swings and its menu clicks, and raises what the TV answers. The TV keeps the
/// joined phones as the session's players, runs the ready check, raises each phone's swings on
/// MovementController with that phone's client id and its clicks on the event bus, and sends
/// each phone the match's news and its player's sounds. A message is one line: the name of the
/// member it is for, then its values.
/// </summary>
internal class TennisRoom
{
    internal Action<int> OnJoinSuccess;
    internal Action OnReadyCheck;
    internal Action OnStartGame;
    internal Action OnRestartGame;
    internal Action OnExitGameplay;
    internal Action<int, bool, bool, ServeSide> OnTennisState;

    private NetworkManager m_network;

    /// <summary>
    /// On the TV, the phones that finished their calibration since the last start.
    /// </summary>
    private HashSet<int> m_readyClients = new HashSet<int>();

    private int m_jingleId = -1;

    internal TennisRoom(NetworkManager a_network)
    {
        m_network = a_network;
    }

    // The phone's messages. a_clientId is the connection they go on: the phone's callers pass
    // NetworkManager.TvId, its connection to the TV.

    internal void Join(int a_clientId)
    {
        m_network.Send(a_clientId, "Join");
    }

    internal void TryStartGame()
    {
        m_network.Send(NetworkManager.TvId, "TryStartGame");
    }

    internal void FinishCalibration(int a_clientId)
    {
        m_network.Send(a_clientId, "FinishCalibration");
    }

    internal void RemoteMediaTouch(InputEventType a_type, MovementData a_data, int a_clientId)
    {
        m_network.Send(a_clientId, "RemoteMediaTouch " + a_type + " " + a_data.Sensitivity.ToString(CultureInfo.InvariantCulture));
    }

    internal void SendMenuClick(string a_name, string a_value, int a_clientId)
    {
        m_network.Send(a_clientId, "SendMenuClick " + a_name + " " + a_value);
    }

    // The TV's messages.

    /// <summary>
    /// The match begins, or begins again: the phones go to their gameplay.
    /// </summary>
    internal void RestartGame()
    {
        SendToAll("OnRestartGame");
    }

    internal void ExitGameplay()
    {
        SendToAll("OnExitGameplay");
    }

    /// <summary>
    /// Tells that phone whether its player serves, whether it plays the ball next, and on which
    /// side the ball is.
    /// </summary>
    internal void SendTennisState(int a_clientId, bool a_isService, bool a_isMyTurn, ServeSide a_ballSide)
    {
        m_network.Send(a_clientId, "OnTennisState " + a_clientId + " " + a_isService + " " + a_isMyTurn + " " + a_ballSide);
    }

    /// <summary>
    /// A sound for the phone of that audio tag: "PlaySfx name [value]", "PlayJingle name" or
    /// "StopJingle".
    /// </summary>
    internal void SendSound(int a_audioTag, string a_line)
    {
        m_network.Send(a_audioTag, a_line);
    }

    /// <summary>
    /// A line from the TV on the phone, or from the phone of that client id on the TV.
    /// </summary>
    internal void Receive(int a_clientId, string a_line)
    {
        string[] words = a_line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string value = words.Length > 2 ? words[2] : string.Empty;
        GameRoot root = ServiceLocator<GameRoot>.Instance;
        MatchSession session = root.gameManager.session;
        switch (words[0])
        {
            case "OnConnectionSuccess":
                m_network.OnConnectionSuccess?.Invoke(int.Parse(words[1]));
                break;
            case "OnJoinSuccess":
                OnJoinSuccess?.Invoke(int.Parse(words[1]));
                break;
            case "OnReadyCheck":
                OnReadyCheck?.Invoke();
                break;
            case "OnStartGame":
                OnStartGame?.Invoke();
                break;
            case "OnRestartGame":
                OnRestartGame?.Invoke();
                break;
            case "OnExitGameplay":
                OnExitGameplay?.Invoke();
                break;
            case "OnTennisState":
                OnTennisState?.Invoke(int.Parse(words[1]), bool.Parse(words[2]), bool.Parse(words[3]), Enum.Parse<ServeSide>(words[4]));
                break;
            case "PlaySfx":
                // A cue from the TV is played, and sent on the phone's event bus as its button would.
                root.audio.PlaySfx(words[1]);
                root.InputManager.TriggerEvent(words[1], new BKEventParameter { Value = value });
                break;
            case "PlayJingle":
                root.audio.StopSFXLoop(m_jingleId, true);
                m_jingleId = root.audio.PlaySfx(words[1], true, false, true);
                break;
            case "StopJingle":
                root.audio.StopSFXLoop(m_jingleId, true);
                break;
            case "Join":
                // The phone plays as the first character that no player in the session plays.
                List<CharacterData> characters = root.GameDataManager.GetCharacterDatas();
                int index = 0;
                while (index < session.players.Count && session.players.Exists(player => player.name == characters[index % characters.Count].characterName))
                {
                    index++;
                }
                session.players.Add(new PlayerEntry { playerId = a_clientId, audioTag = a_clientId, name = characters[index % characters.Count].characterName });
                m_network.Send(a_clientId, "OnJoinSuccess " + index);
                break;
            case "TryStartGame":
                if (m_readyClients.Contains(a_clientId))
                {
                    CheckStart(session);
                }
                else
                {
                    m_network.Send(a_clientId, "OnReadyCheck");
                }
                break;
            case "FinishCalibration":
                m_readyClients.Add(a_clientId);
                CheckStart(session);
                break;
            case "RemoteMediaTouch":
                MovementData data = new MovementData();
                data.Sensitivity = float.Parse(words[2], CultureInfo.InvariantCulture);
                root.MovementController.OnMovement?.Invoke(a_clientId, Enum.Parse<InputEventType>(words[1]), data);
                break;
            case "SendMenuClick":
                root.InputManager.TriggerEvent(words[1], new BKEventParameter { Value = value });
                break;
        }
    }

    /// <summary>
    /// A phone left the TV: it leaves the session. A match needs all its phones: it ends, and the
    /// TV and the phones still there go back to the room, as Back at its result does.
    /// </summary>
    internal void OnClientLeft(int a_clientId)
    {
        if (ServiceLocator<GameRoot>.Instance.gameManager.GetGameMode<BKMenuGameMode>() is TennisMultiGameMode)
        {
            SendToAll("PlaySfx GoBackToRoom");
            ServiceLocator<GameRoot>.Instance.gameManager.SwitchMode("MenuGameMode");
        }
        ServiceLocator<GameRoot>.Instance.gameManager.session.players.RemoveAll(player => player.playerId == a_clientId);
        m_readyClients.Remove(a_clientId);
    }

    /// <summary>
    /// Once the match has all its phones and every joined phone is ready, the game starts, on the
    /// phones and on the TV.
    /// </summary>
    private void CheckStart(MatchSession a_session)
    {
        if (a_session.players.Count >= a_session.NbPlayersNeeded && a_session.players.TrueForAll(player => m_readyClients.Contains(player.playerId)))
        {
            m_readyClients.Clear();
            SendToAll("OnStartGame");
            OnStartGame?.Invoke();
        }
    }

    private void SendToAll(string a_line)
    {
        foreach (int clientId in m_network.ClientIds)
        {
            m_network.Send(clientId, a_line);
        }
    }
}
