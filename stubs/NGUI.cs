// Stand-in for the NGUI widgets (labels, sprites, textures, slider, tweeners, stretch) and its Localization.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    private string m_text;

    /// <summary>A new value prints "[label] object name: text" on one line.</summary>
    public string text
    {
        get => m_text;
        set
        {
            if (m_text == value)
                return;
            m_text = value;
            Console.WriteLine("[label] " + name + ": " + (value ?? "").Replace("\n", "\\n"));
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

/// <summary>Keeps the play state only; nothing is animated.</summary>
public abstract class UITweener : MonoBehaviour
{
    public bool isPlaying;
    public int direction = 1;
    public float tweenFactor;

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        isPlaying = true;
        enabled = true;
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void ResetToBeginning() => tweenFactor = direction > 0 ? 0f : 1f;
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public class UIStretch : MonoBehaviour
{
    public Vector2 relativeSize = Vector2.one;
}

public static class Localization
{
    private static Dictionary<string, string> s_texts;

    /// <summary>
    /// The text for the key from Localization.txt beside the program (one "KEY,text" a line, "\n" for a
    /// new line, # for comments), or the key itself when it is missing.
    /// </summary>
    public static string Get(string key)
    {
        if (s_texts == null)
        {
            s_texts = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Localization.txt");
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                int comma = line.IndexOf(',');
                if (!line.StartsWith('#') && comma > 0)
                    s_texts[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).Replace("\\n", "\n");
            }
        }
        return key != null && s_texts.TryGetValue(key, out string text) ? text : key;
    }
}
