/*
 * Builds a game root from the command line and plays it from stdin. The root object stays inactive
 * while its first game mode, profile path and optional gesture scene are set up, and is then
 * activated and run for one frame. Each later line that is not blank or starts with '#' is echoed
 * with "> " and passed to Feed. Feed turns it into engine frames, bus events or touch, key, gyro,
 * hotspot and flap input. A bad or missing app argument returns 2; the end of stdin returns 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Game;

/// <summary>
/// Starts one app of the game under the stand-in engine and plays it from input lines read on
/// stdin; the engine's stand-ins print what the screen and the speaker show.
/// </summary>
internal static class Program
{
    private const float FrameTime = 1f / 30f;

    /// <summary>
    /// Maps the first argument to GameRoot's first game mode; "phone" and "gestures" differ only by
    /// the boot scene added below.
    /// </summary>
    private static readonly Dictionary<string, string> s_apps = new Dictionary<string, string>
    {
        { "tv", "InstantTennisMenuGameMode" },
        { "phone", "MenuDeviceGameMode" },
        { "gestures", "MenuDeviceGameMode" },
    };

    /// <summary>
    /// The gesture test scene, a boot scene of the phone app: its EntryPoint goes on to the app.
    /// </summary>
    private static readonly Type[] s_gestureScene = { typeof(EntryPoint), typeof(TestTRS), typeof(DebugAccelSpeedValue), typeof(ManagedValueCurve), typeof(RotationTest) };

    private static int Main(string[] a_args)
    {
        if (a_args.Length < 1 || !s_apps.ContainsKey(a_args[0]))
        {
            Console.Error.WriteLine("usage: Host tv|phone|gestures [profile file]");
            return 2;
        }
        GameObject rootObject = new GameObject("GameRoot");
        // GameRoot.Awake waits for activation, so it sees the mode, the profile path and any
        // EntryPoint child set below; with an EntryPoint it leaves entering the mode to that
        // scene.
        rootObject.SetActive(false);
        GameRoot root = rootObject.AddComponent<GameRoot>();
        root.firstGameMode = s_apps[a_args[0]];
        if (a_args.Length > 1)
        {
            root.profilePath = a_args[1];
        }
        GameObject scene = new GameObject("Scene");
        scene.transform.parent = rootObject.transform;
        // For "tv" and "phone" the scene stays empty, so GameRoot switches to the first mode
        // itself.
        foreach (Type sceneType in a_args[0] == "gestures" ? s_gestureScene : Type.EmptyTypes)
        {
            GameObject sceneObject = new GameObject(sceneType.Name);
            sceneObject.transform.parent = scene.transform;
            sceneObject.AddComponent(sceneType);
        }
        rootObject.SetActive(true);
        // Runs one frame before any input line is read.
        Engine.Frame(FrameTime);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Lines starting with '#' are treated as comments of the input script and are not
            // echoed.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Feed(root, words);
        }
        return 0;
    }

    private static void Feed(GameRoot a_root, string[] a_words)
    {
        switch (a_words[0])
        {
            case "frames":
                // "frames N" runs N frames of 1/30 s each; zero or a negative N runs none.
                for (int i = int.Parse(a_words[1]); i > 0; i--)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            case "event":
                BKEventParameter parameter = new BKEventParameter();
                // Only the first word after the event name is used as its Value; without one,
                // Value keeps its default of an empty string.
                if (a_words.Length > 2)
                {
                    parameter.Value = a_words[2];
                }
                a_root.InputManager.TriggerEvent(a_words[1], parameter);
                break;
            case "touch":
                // Words after "touch" are read in groups of four: finger id, phase, x and y.
                // Leftover words are dropped, so 9 words give (9)/4 = 2 touches.
                Touch[] touches = new Touch[(a_words.Length - 1) / 4];
                for (int i = 0; i < touches.Length; i++)
                {
                    touches[i].fingerId = int.Parse(a_words[1 + i * 4]);
                    touches[i].phase = Enum.Parse<TouchPhase>(a_words[2 + i * 4], true);
                    touches[i].position = new Vector2(Number(a_words[3 + i * 4]), Number(a_words[4 + i * 4]));
                }
                Input.SetTouches(touches);
                break;
            case "key":
                // Any second word other than "down" releases the key.
                Input.SetKey(Enum.Parse<KeyCode>(a_words[1], true), a_words[2] == "down");
                break;
            case "gyro":
                Input.gyro.rotationRate = Vector(a_words, 1);
                // The rotation rate is three numbers; with only those, the acceleration resets to
                // zero.
                Input.gyro.userAcceleration = a_words.Length > 4 ? Vector(a_words, 4) : Vector3.zero;
                break;
            case "attitude":
                // The quaternion's components are read in x, y, z, w order.
                Input.gyro.attitude = new Quaternion(Number(a_words[1]), Number(a_words[2]), Number(a_words[3]), Number(a_words[4]));
                break;
            case "hotspot":
                HotSpot.Feed(a_words[1], Number(a_words[2]));
                break;
            case "flap":
                a_root.inputModule.flap = Number(a_words[1]);
                break;
            default:
                Console.WriteLine("unknown line: " + string.Join(" ", a_words));
                break;
        }
    }

    private static float Number(string a_word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(a_word, CultureInfo.InvariantCulture);
    }

    private static Vector3 Vector(string[] a_words, int a_first)
    {
        return new Vector3(Number(a_words[a_first]), Number(a_words[a_first + 1]), Number(a_words[a_first + 2]));
    }
}
