using System;
using System.IO;
using UnityEngine;
using Xunit;
using Game;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of an app through its GameRoot under the stand-in engine, with what it printed.
/// </summary>
internal sealed class GameRun : IDisposable
{
    internal readonly GameRoot Root;
    internal readonly string ProfilePath;
    private readonly StringWriter m_output = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    /// <summary>
    /// A scene's components, if any, are made under one scene object under the root before it wakes, as
    /// the host does.
    /// </summary>
    internal GameRun(string a_firstGameMode, string a_profile = null, params Type[] a_scene)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Console.SetOut(m_output);
        ProfilePath = Path.Combine(Path.GetTempPath(), "tennis-test-" + Guid.NewGuid().ToString("N") + ".txt");
        if (a_profile != null)
        {
            File.WriteAllText(ProfilePath, a_profile);
        }
        GameObject rootObject = new GameObject("GameRoot");
        rootObject.SetActive(false);
        Root = rootObject.AddComponent<GameRoot>();
        Root.firstGameMode = a_firstGameMode;
        Root.profilePath = ProfilePath;
        GameObject scene = new GameObject("Scene");
        scene.transform.parent = rootObject.transform;
        foreach (Type sceneType in a_scene)
        {
            GameObject sceneObject = new GameObject(sceneType.Name);
            sceneObject.transform.parent = scene.transform;
            sceneObject.AddComponent(sceneType);
        }
        rootObject.SetActive(true);
        Frames(1);
    }

    internal string Output
    {
        get { return m_output.ToString(); }
    }

    internal BKMenuState State
    {
        get { return Root.gameManager.GetGameMode<BKMenuGameMode>().GetCurrentState(); }
    }

    /// <summary>
    /// Runs frames until the state of that type is entered, at most the given count.
    /// </summary>
    internal void FramesUntil<T>(int a_maxFrames) where T : BKMenuState
    {
        for (int i = 0; i < a_maxFrames && !(State is T); i++)
        {
            Frames(1);
        }
        Assert.IsType<T>(State);
    }

    /// <summary>
    /// A finger put down, moved by that many pixels and lifted, a frame each.
    /// </summary>
    internal void Swipe(float a_dx, float a_dy)
    {
        Vector2 start = new Vector2(640f, 100f);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = start });
        Frames(1);
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = start + new Vector2(a_dx, a_dy) });
        Frames(1);
        Input.SetTouches();
    }

    internal void Frames(int a_count)
    {
        for (int i = 0; i < a_count; i++)
        {
            Engine.Frame(1f / 30f);
        }
    }

    /// <summary>
    /// Sends a UI event as its button would, then lets one frame apply it.
    /// </summary>
    internal void Press(string a_event, string a_value = "")
    {
        Root.InputManager.TriggerEvent(a_event, new BKEventParameter { Value = a_value });
        Frames(1);
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    internal string TakeOutput()
    {
        string output = m_output.ToString();
        m_output.GetStringBuilder().Clear();
        return output;
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        File.Delete(ProfilePath);
        Engine.Reset();
    }
}
