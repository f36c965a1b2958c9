using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using Game;

/// <summary>
/// The event bus: listeners by event name, events sent by name or BKEventType, and the network
/// status polled once a second.
/// </summary>
internal class InputManager
{
    private const float NetworkPollInterval = 1f;

    private Dictionary<string, List<Action<BKEventParameter>>> m_listeners = new Dictionary<string, List<Action<BKEventParameter>>>();
    private bool m_isNetworkAvailable;
    private float m_sinceNetworkPoll;

    internal event Action<bool> OnNetworkStatusChange;

    /// <summary>
    /// The keys of each input slot, polled every frame.
    /// </summary>
    internal Dictionary<InputSlot, KeyBinding> Bindings = new Dictionary<InputSlot, KeyBinding>
    {
        { InputSlot.Submit, new KeyPressBinding(KeyCode.Return) },
    };

    internal InputManager()
    {
        m_isNetworkAvailable = ReadNetworkStatus();
    }

    internal bool IsNetworkAvailable
    {
        get { return m_isNetworkAvailable; }
    }

    internal void AddEventListener(BKEventType a_type, Action<BKEventParameter> a_handler)
    {
        AddEventListener(a_type.ToString(), a_handler);
    }

    internal void AddEventListener(string a_name, Action<BKEventParameter> a_handler)
    {
        List<Action<BKEventParameter>> handlers;
        if (!m_listeners.TryGetValue(a_name, out handlers))
        {
            handlers = new List<Action<BKEventParameter>>();
            m_listeners[a_name] = handlers;
        }
        handlers.Add(a_handler);
    }

    internal void RemoveEventListener(BKEventType a_type, Action<BKEventParameter> a_handler)
    {
        RemoveEventListener(a_type.ToString(), a_handler);
    }

    internal void RemoveEventListener(string a_name, Action<BKEventParameter> a_handler)
    {
        List<Action<BKEventParameter>> handlers;
        if (m_listeners.TryGetValue(a_name, out handlers))
        {
            handlers.Remove(a_handler);
        }
    }

    internal void TriggerEvent(BKEventType a_type, BKEventParameter a_parameter = null)
    {
        TriggerEvent(a_type.ToString(), a_parameter);
    }

    internal void TriggerEvent(string a_name, BKEventParameter a_parameter = null)
    {
        List<Action<BKEventParameter>> handlers;
        if (!m_listeners.TryGetValue(a_name, out handlers))
        {
            return;
        }
        // A handler may add or remove listeners, so the ones registered now are called.
        foreach (Action<BKEventParameter> handler in handlers.ToArray())
        {
            handler(a_parameter ?? new BKEventParameter());
        }
    }

    internal void Update()
    {
        foreach (KeyBinding binding in Bindings.Values)
        {
            binding.Update();
        }
        m_sinceNetworkPoll += Time.deltaTime;
        if (m_sinceNetworkPoll < NetworkPollInterval)
        {
            return;
        }
        m_sinceNetworkPoll = 0;
        SetNetworkStatus(ReadNetworkStatus());
    }

    /// <summary>
    /// The network is up or down until the next poll; a phone that loses the TV's room calls it
    /// down.
    /// </summary>
    internal void SetNetworkStatus(bool a_isAvailable)
    {
        if (a_isAvailable != m_isNetworkAvailable)
        {
            m_isNetworkAvailable = a_isAvailable;
            if (OnNetworkStatusChange != null)
            {
                OnNetworkStatusChange(a_isAvailable);
            }
        }
    }

    /// <summary>
    /// The phone and the TV talk over this machine's loopback, so the network is up while the
    /// loopback interface is.
    /// </summary>
    private static bool ReadNetworkStatus()
    {
        foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback && networkInterface.OperationalStatus != OperationalStatus.Down)
            {
                return true;
            }
        }
        return false;
    }
}
