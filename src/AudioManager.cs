using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// Plays the sound effects by name; each play gets an id, by which a loop is stopped.
/// </summary>
internal class AudioManager
{
    private const float OneShotLifetime = 5f;

    private Transform m_root;
    private Dictionary<int, AudioSource> m_loops = new Dictionary<int, AudioSource>();
    private int m_lastId;

    internal PlayerSounds playerSounds = new PlayerSounds();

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

/// <summary>
/// The sounds of each player of a match on the TV, played by that player's phone: each goes to
/// the phone of the audio tag it is given.
/// </summary>
internal class PlayerSounds
{
    internal void PlaySFX(string a_name, string a_value, int a_audioTag)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.SendSound(a_audioTag, "PlaySfx " + a_name + " " + a_value);
    }

    internal void PlayReadySFX(int a_audioTag)
    {
        PlaySFX("SFX_Ready", string.Empty, a_audioTag);
    }

    /// <summary>
    /// The player's jingle loop, for the serve or the rally, as the active player or not, from
    /// that side.
    /// </summary>
    internal void PlayJingle(bool a_isService, bool a_isActive, ServeSide a_side, int a_audioTag)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.SendSound(a_audioTag, "PlayJingle Jingle_" + (a_isService ? "Service" : "Rally") + (a_isActive ? "_Active_" : "_Idle_") + a_side);
    }

    internal void StopJingle(int a_audioTag)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.SendSound(a_audioTag, "StopJingle");
    }
}
