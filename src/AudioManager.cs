using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects by name; each play gets an id, by which a loop is stopped.
/// </summary>
internal class AudioManager
{
    private const float OneShotLifetime = 5f;

    private Transform m_root;
    private Dictionary<int, AudioSource> m_loops = new Dictionary<int, AudioSource>();
    private int m_lastId;

    internal AudioManager(Transform a_parent)
    {
        m_root = new GameObject("Audio").transform;
        m_root.parent = a_parent;
    }

    internal int PlaySfx(string a_name)
    {
        return PlaySfx(a_name, null, false);
    }

    internal int PlaySfx(string a_name, GameObject a_source)
    {
        return PlaySfx(a_name, a_source, false);
    }

    internal int PlaySfx(string a_name, bool a_loop, bool a_fadeIn, bool a_is2D)
    {
        return PlaySfx(a_name, null, a_loop);
    }

    internal void StopSFXLoop(int a_id, bool a_fadeOut)
    {
        AudioSource source;
        if (m_loops.TryGetValue(a_id, out source))
        {
            m_loops.Remove(a_id);
            source.Stop();
            Object.Destroy(source.gameObject);
        }
    }

    private int PlaySfx(string a_name, GameObject a_source, bool a_loop)
    {
        AudioSource source = new GameObject(a_name).AddComponent<AudioSource>();
        source.transform.parent = a_source != null ? a_source.transform : m_root;
        source.clip = new AudioClip(a_name);
        source.loop = a_loop;
        source.Play();
        m_lastId++;
        if (a_loop)
        {
            m_loops[m_lastId] = source;
        }
        else
        {
            Object.Destroy(source.gameObject, OneShotLifetime);
        }
        return m_lastId;
    }
}
