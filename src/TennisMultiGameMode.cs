using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// The match of two phones on the TV: each player is swung by the phone of the session's player
/// of its index. The phones are told when the match begins and ends, and each, every frame, its
/// player's turn.
/// </summary>
internal class TennisMultiGameMode : TennisGameMode
{
    /// <summary>
    /// The camera on the second player.
    /// </summary>
    public Camera cameraPlayer2;

    internal override int ModeId { get { return 5; } }

    protected override void Awake()
    {
        base.Awake();
        humanControllerType = typeof(NetworkController);
        opponentControllerType = typeof(NetworkController);
    }

    protected override void Update()
    {
        BKMenuState previousState = GetCurrentState();
        base.Update();
        BKMenuState state = GetCurrentState();
        if (state == null)
        {
            return;
        }
        TennisRoom room = ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom;
        if (state != previousState && state is TennisBeginState)
        {
            room.RestartGame();
        }
        else if (state != previousState && state is ATennisResultState)
        {
            room.ExitGameplay();
        }
        foreach (Player each in new Player[] { player, opponent })
        {
            room.SendTennisState(ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(each.playerIndex).playerId, each.playerState == ServePhase.Serve, each.isHumanAndActive, each.shootType);
        }
    }
}

/// <summary>
/// The players of the TV's room, one for each phone that joined, in the order they joined: the
/// match's player of index i is the i-th.
/// </summary>
internal class MatchSession
{
    internal List<PlayerEntry> players = new List<PlayerEntry>();

    /// <summary>
    /// The phones a match needs, one for each player.
    /// </summary>
    internal int NbPlayersNeeded = 2;

    internal PlayerEntry GetPlayer(int a_playerIndex)
    {
        return a_playerIndex < players.Count ? players[a_playerIndex] : null;
    }
}

/// <summary>
/// A phone's player: the phone's client id, which its swings and its sounds carry, and its name.
/// </summary>
internal class PlayerEntry
{
    internal int playerId;
    internal int audioTag;
    internal string name;
}
