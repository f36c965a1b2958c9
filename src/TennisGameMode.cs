using UnityEngine;
using Game;

/// <summary>
/// A singles match of three games: the human against the computer on the court it builds.
/// </summary>
internal class TennisGameMode : BKMenuGameMode
{
    private const float BallRadius = 0.2f;
    private const float IntroLength = 3f;

    public TweenPosition[] arrows;
    public TennisHints hints;
    public TennisTutorial tennisTutorial;

    /// <summary>
    /// Difficulties up to this one teach the game.
    /// </summary>
    public int maxTutoDifficulty = (int)DifficultyLevel.Easy;

    /// <summary>
    /// The shots a point should last; ending sooner shows a hint in the tutorial.
    /// </summary>
    public int shotsPerPoint = 2;

    internal Player player;
    internal Player opponent;
    internal Ball ball;
    internal Animator introCamera;
    internal GameScore gameScore;
    internal TennisGameplay gameplay = new TennisGameplay();

    /// <summary>
    /// How the human swings.
    /// </summary>
    internal System.Type humanControllerType = typeof(SwipeController);

    /// <summary>
    /// Who swings for the opponent.
    /// </summary>
    internal System.Type opponentControllerType = typeof(IAController);

    /// <summary>
    /// Whether the last point won a game.
    /// </summary>
    internal bool lastServiceIsAdvantage;

    /// <summary>
    /// Even when the first server serves next, odd when the other one does.
    /// </summary>
    internal int lastServicePlayerIndex;

    internal bool firstServerIsPlayer = true;
    internal int cheeringSoundId = -1;

    private GameObject m_court;
    private int m_musicId = -1;

    internal override int ModeId { get { return 3; } }

    internal override void OnEnterMode()
    {
        BuildCourt();
        ResetScore();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("SetFinished", OnSetFinished);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("RequestService", OnRequestService);
        base.OnEnterMode();
    }

    internal override void OnExitMode()
    {
        base.OnExitMode();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("SetFinished", OnSetFinished);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("RequestService", OnRequestService);
        player.controller.UnsubscribeGameEvents();
        opponent.controller.UnsubscribeGameEvents();
        TriggerBackgroundMusic(null);
        Destroy(m_court);
    }

    internal void ResetScore()
    {
        gameScore = new GameScore();
        lastServicePlayerIndex = 0;
        lastServiceIsAdvantage = false;
    }

    internal bool IsMatchOver()
    {
        return GameScore.GamesWon(gameScore.huPlayer) >= 2 || GameScore.GamesWon(gameScore.huOpponent) >= 2;
    }

    /// <summary>
    /// Turns the two point counts, the winner's first, into what the score board says: 15, 30,
    /// 40, and from deuce on 40 or AD.
    /// </summary>
    internal void OnSetScoresInView(ref string a_winnerScore, ref string a_loserScore)
    {
        int winnerPoints = int.Parse(a_winnerScore);
        int loserPoints = int.Parse(a_loserScore);
        if (winnerPoints >= 3 && loserPoints >= 3)
        {
            a_winnerScore = winnerPoints > loserPoints ? "AD" : "40";
            a_loserScore = "40";
            return;
        }
        string[] calls = { "0", "15", "30", "40" };
        a_winnerScore = calls[winnerPoints];
        a_loserScore = calls[loserPoints];
    }

    /// <summary>
    /// Plays that music in a loop instead of the one playing; null stops it.
    /// </summary>
    internal void TriggerBackgroundMusic(string a_name)
    {
        if (m_musicId != -1)
        {
            ServiceLocator<GameRoot>.Instance.audio.StopSFXLoop(m_musicId, true);
            m_musicId = -1;
        }
        if (a_name != null)
        {
            m_musicId = ServiceLocator<GameRoot>.Instance.audio.PlaySfx("Music_" + a_name, true, true, true);
        }
    }

    /// <summary>
    /// Places the server and the receiver for the next serve: the server on the right for an even
    /// point of the game, the receiver across the court diagonally.
    /// </summary>
    internal void PlaceForService(Player a_server)
    {
        Player receiver = a_server.opponent;
        bool isEvenPoint = (gameScore.huPlayer.Points + gameScore.huOpponent.Points) % 2 == 0;
        a_server.serveSide = isEvenPoint ? ServeSide.Right : ServeSide.Left;
        a_server.opponentServingSide = isEvenPoint ? ServeSide.Left : ServeSide.Right;
        a_server.courtSide = a_server.opponentServingSide;
        a_server.transform.position = a_server.court.StayPosition + new Vector3(0f, 0f, isEvenPoint ? 3f : -3f);
        receiver.transform.position = receiver.court.StayPosition + new Vector3(0f, 0f, isEvenPoint ? -3f : 3f);
        a_server.playerState = ServePhase.Serve;
        receiver.playerState = ServePhase.Receive;
        a_server.isHumanAndActive = true;
        receiver.isHumanAndActive = false;
        a_server.controller.ResetState();
        receiver.controller.ResetState();
        a_server.PreparingServe();
        ball.shotsRemaining = shotsPerPoint;
    }

    /// <summary>
    /// Counts the point for its winner: a game is four points with two ahead, and the point
    /// winner serves next.
    /// </summary>
    internal void AddPoint(Player a_winner)
    {
        bool isPlayerWinning = a_winner == player;
        ref ScoreRecord winner = ref (isPlayerWinning ? ref gameScore.huPlayer : ref gameScore.huOpponent);
        ref ScoreRecord loser = ref (isPlayerWinning ? ref gameScore.huOpponent : ref gameScore.huPlayer);
        winner.Points++;
        lastServiceIsAdvantage = winner.Points >= 4 && winner.Points - loser.Points >= 2;
        if (lastServiceIsAdvantage)
        {
            winner.WonPoints[GameScore.GamesWon(gameScore.huPlayer) + GameScore.GamesWon(gameScore.huOpponent)] = true;
            winner.Points = 0;
            loser.Points = 0;
        }
        lastServicePlayerIndex = isPlayerWinning == firstServerIsPlayer ? 0 : 1;
    }

    /// <summary>
    /// Holds the match and the ball still while a tutorial message is read.
    /// </summary>
    internal void PlayCutScene()
    {
        enabled = ball.enabled = false;
    }

    /// <summary>
    /// The message was dismissed: the match goes on.
    /// </summary>
    internal void DismissDataMessage()
    {
        enabled = ball.enabled = true;
    }

    private void OnSetFinished(BKEventParameter a_args)
    {
        AddPoint(a_args.extraParameter as Player);
        GetCurrentState().ChangeState(3);
    }

    /// <summary>
    /// After a fault the server serves again.
    /// </summary>
    private void OnRequestService(BKEventParameter a_args)
    {
        GetCurrentState().ChangeState(1);
    }

    /// <summary>
    /// Builds the court as the match scene would hold it: the ball, the two players with their
    /// controllers, and the intro camera.
    /// </summary>
    private void BuildCourt()
    {
        m_court = new GameObject("Court");
        m_court.transform.parent = transform;

        // Prefabs wait in an inactive holder, as assets would.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.transform.parent = m_court.transform;
        prefabs.SetActive(false);
        GameObject ballMark = new GameObject("BallMark");
        ballMark.transform.parent = prefabs.transform;
        ballMark.AddComponent<MeshRenderer>();
        ballMark.AddComponent<BallMarkGround>();

        GameObject ballObject = new GameObject("Ball");
        ballObject.transform.parent = m_court.transform;
        ballObject.AddComponent<Rigidbody>();
        ballObject.AddComponent<MeshRenderer>().bounds.extents = new Vector3(BallRadius, BallRadius, BallRadius);
        ball = ballObject.AddComponent<Ball>();
        ball.speedAccordingToDistance = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(100f, 100f, 1f, 1f));
        ball.directionTransitCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        ball.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 4f, 4f), new Keyframe(1f, 0f, -4f, -4f));
        ball.ballMarkPrefab = ballMark;
        ball.ballMarkHugePrefab = ballMark;
        GameSetupData setup = ServiceLocator<GameRoot>.Instance.GameDataManager;
        ball.speedFactor = setup.SpeedOverride > 0f ? setup.SpeedOverride : setup.speeds[setup.associatedDifficulty];

        player = CreatePlayer(0, false, humanControllerType);
        opponent = CreatePlayer(1, true, opponentControllerType);
        player.opponent = opponent;
        opponent.opponent = player;
        player.courtArea = opponent.court;
        opponent.courtArea = player.court;
        opponent.controller.SetAIData(new MatchInfo());

        introCamera = new GameObject("IntroCamera").AddComponent<Animator>();
        introCamera.transform.parent = m_court.transform;
        introCamera.clipLength = IntroLength;
        introCamera.behaviours.Add(ScriptableObject.CreateInstance<CourtIntroCamFinish>());
        introCamera.gameObject.SetActive(false);

        // The match camera looks down the court from behind the near player.
        Camera view = new GameObject("MainCamera").AddComponent<Camera>();
        view.transform.parent = m_court.transform;
        view.transform.position = new Vector3(-36f, 10f, 0f);
        view.transform.rotation = Quaternion.Euler(20f, 90f, 0f);
    }

    private Player CreatePlayer(int a_index, bool a_isOpponentSide, System.Type a_controllerType)
    {
        GameObject playerObject = new GameObject(a_isOpponentSide ? "Opponent" : "Player");
        playerObject.transform.parent = m_court.transform;
        Player newPlayer = playerObject.AddComponent<Player>();
        newPlayer.ball = ball;
        newPlayer.playerIndex = a_index;
        newPlayer.isOpponentSide = a_isOpponentSide;
        newPlayer.playOnDecal = a_isOpponentSide;
        newPlayer.court = new CourtArea(a_isOpponentSide ? 1f : -1f);
        playerObject.transform.position = newPlayer.court.StayPosition;

        newPlayer.character = new GameObject("Character").AddComponent<Character>();
        newPlayer.character.transform.SetParent(playerObject.transform, false);
        Animator animator = newPlayer.character.gameObject.AddComponent<Animator>();
        animator.behaviours.Add(ScriptableObject.CreateInstance<ServiceIdleVariation>());
        newPlayer.animHandler = new CharacterAnimation(newPlayer, animator);
        newPlayer.movement = new TargetPlanner(newPlayer, ball) { ApproachSpeed = 14f };
        newPlayer.ballHandler = new TrajectoryTracker(newPlayer, ball) { baseX = 50f, slopeX = 20f, baseY = 0.25f, slopeY = 0.1f };
        newPlayer.controller = playerObject.AddComponent(a_controllerType) as AController;
        newPlayer.model = newPlayer.controller.GetPlayerData();
        return newPlayer;
    }
}

/// <summary>
/// The points and games of the two players.
/// </summary>
internal class GameScore
{
    internal ScoreRecord huPlayer = new ScoreRecord { WonPoints = new bool[3] };
    internal ScoreRecord huOpponent = new ScoreRecord { WonPoints = new bool[3] };

    internal static int GamesWon(ScoreRecord a_record)
    {
        int games = 0;
        foreach (bool won in a_record.WonPoints)
        {
            if (won)
            {
                games++;
            }
        }
        return games;
    }
}

/// <summary>
/// Who the computer plays as.
/// </summary>
internal class TennisGameplay
{
    internal PlayerData polarBearData = new PlayerData { name = "Polar Bear", spriteFaceName = "face_polar_bear" };
}

/// <summary>
/// The tutorial's hint to swipe.
/// </summary>
internal class TennisHints : MonoBehaviour
{
    public UILabel shootArrowHint;

    internal void ShowShootArrowHints()
    {
        shootArrowHint.text = "Swipe to shoot";
    }

    internal void HideShootArrowHints()
    {
        shootArrowHint.text = string.Empty;
    }
}
