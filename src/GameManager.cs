using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game modes, each with its states and their out states, and the one being played.
/// </summary>
internal class GameManager
{
    private Transform m_root;
    private Dictionary<string, BKMenuGameMode> m_modes = new Dictionary<string, BKMenuGameMode>();
    private BKMenuGameMode m_currentMode;

    /// <summary>
    /// The players of the TV's room.
    /// </summary>
    internal MatchSession session = new MatchSession();

    internal GameManager(Transform a_parent)
    {
        m_root = a_parent;

        InstantTennisMenuGameMode menu = AddMode<InstantTennisMenuGameMode>();
        menu.AddState<TosState>(0);
        menu.AddState<FieldSelectionState>(1);
        menu.AddState<CharacSelectState>(2);
        menu.AddState<InputSelectionState>(2011);
        menu.AddState<SnapShotState>(1);
        menu.AddState<MenuPanelState>(0).SetPanel(4, "SettingsPanel");
        menu.AddState<MenuPanelState>(0).SetPanel(5, "MoreGamesPanel");
        menu.AddState<MenuPanelState>(0).SetPanel(1002, "CreditsPanel");
        menu.ExitState.GameModeName = "TennisGameMode";

        MenuDeviceGameMode device = AddMode<MenuDeviceGameMode>();
        device.AddState<NoWifiState>(1);
        device.AddState<DeviceModeSelectionState>(2);
        device.AddState<DeviceCalibrationState>(3);
        device.AddState<DeviceSearchRoomState>(3);
        device.AddState<WaitingForPlayersState>(4);
        device.AddState<DeviceReadyCheckState>(8);
        device.AddState<WaitingForTvState>(6);
        device.AddState<DeviceGameplayState>(7);
        device.AddState<DeviceResultState>(6);

        // Play again goes from the result to the countdown, the first state of id 0 after it.
        AddMatch<TennisGameMode, SoloServiceState>("TennisGameMode", typeof(SwipeController), 5);
        AddMatch<TennisGameMode, SoloServiceState>("DragGameMode", typeof(DragController), 5);
        AddMatch<TennisAcceleroGameMode, SoloServiceState>("TennisAcceleroGameMode", typeof(AccelerometerController), 5);
        // The camera's match calibrates between the welcome and the intro.
        AddMatch<TennisGameMode, MotionServiceState>("MotionGameMode", typeof(MotionController), 8).AddState<TennisCalibrationState>(5);

        // The match of two phones, in the same order, without the welcome.
        TennisMultiGameMode multi = AddMode<TennisMultiGameMode>();
        multi.AddState<MultiIntroState>(0);
        multi.AddState<MultiResultState>(0);
        multi.AddState<TennisBeginState>(1);
        multi.AddState<MultiServiceState>(2);
        multi.AddState<MultiPlayState>(3);
        multi.AddState<TennisDisplayScoreState>(1);

        // The TV's room, where the phones join.
        AddMode<MenuGameMode>().AddState<TvRoomState>(0).SetPanel(0, "TvRoomPanel");
    }

    /// <summary>
    /// The mode of that type, whether it is being played or not.
    /// </summary>
    internal T GetGameMode<T>() where T : BKMenuGameMode
    {
        if (m_currentMode is T)
        {
            return (T)m_currentMode;
        }
        foreach (BKMenuGameMode mode in m_modes.Values)
        {
            if (mode is T)
            {
                return (T)mode;
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves the current mode and enters the one registered under that name.
    /// </summary>
    internal void SwitchMode(string a_name)
    {
        BKMenuGameMode mode;
        if (!m_modes.TryGetValue(a_name, out mode))
        {
            Debug.LogError("no game mode " + a_name);
            return;
        }
        if (m_currentMode != null)
        {
            m_currentMode.OnExitMode();
            m_currentMode.gameObject.SetActive(false);
        }
        m_currentMode = mode;
        mode.gameObject.SetActive(true);
        mode.OnEnterMode();
    }

    private T AddMode<T>() where T : BKMenuGameMode
    {
        return AddMode<T>(typeof(T).Name);
    }

    private T AddMode<T>(string a_name) where T : BKMenuGameMode
    {
        GameObject modeObject = new GameObject(a_name);
        modeObject.transform.parent = m_root;
        T mode = modeObject.AddComponent<T>();
        modeObject.SetActive(false);
        m_modes[a_name] = mode;
        return mode;
    }

    /// <summary>
    /// A match whose human swings with that controller; the welcome goes on to the given state.
    /// </summary>
    private T AddMatch<T, TService>(string a_name, System.Type a_controllerType, int a_afterWelcome) where T : TennisGameMode where TService : ATennisServiceState
    {
        T match = AddMode<T>(a_name);
        match.humanControllerType = a_controllerType;
        match.AddState<TennisWelcomeState>(a_afterWelcome);
        match.AddState<TennisIntroState>(0);
        match.AddState<ATennisResultState>(0);
        match.AddState<TennisBeginState>(1);
        match.AddState<TService>(2);
        match.AddState<TennisPlayState>(3);
        match.AddState<TennisDisplayScoreState>(1);
        return match;
    }
}
