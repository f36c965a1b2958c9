using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens: each panel is made the first time it is asked for, by its name, and shown.
/// </summary>
internal class UIManager
{
    /// <summary>
    /// Panels whose class has another name.
    /// </summary>
    private static readonly Dictionary<string, Type> s_panelTypes = new Dictionary<string, Type>
    {
        { "TennisGameplayPanel", typeof(MotionGameplayPanel) },
        { "DeviceWaitPanel", typeof(DeviceInstructionPanel) },
    };

    private Transform m_root;
    private Dictionary<string, BKPanel> m_panels = new Dictionary<string, BKPanel>();

    internal FloatingTextCanvas floatingTextCanvas;

    internal UIManager(Transform a_parent)
    {
        m_root = new GameObject("UI").transform;
        m_root.parent = a_parent;
        floatingTextCanvas = new GameObject("FloatingTextCanvas").AddComponent<FloatingTextCanvas>();
        floatingTextCanvas.transform.parent = m_root;
    }

    /// <summary>
    /// The panel of that name, shown; a name with no panel class of its own gets a plain menu
    /// panel.
    /// </summary>
    internal BKPanel GetPanel(string a_name)
    {
        BKPanel panel;
        if (!m_panels.TryGetValue(a_name, out panel))
        {
            Type panelType;
            if (!s_panelTypes.TryGetValue(a_name, out panelType))
            {
                panelType = Type.GetType(a_name);
            }
            if (panelType == null || !typeof(BKPanel).IsAssignableFrom(panelType))
            {
                panelType = typeof(BKMenuPanel);
            }
            GameObject panelObject = new GameObject(a_name);
            panelObject.transform.parent = m_root;
            panel = panelObject.AddComponent(panelType) as BKPanel;
            m_panels[a_name] = panel;
            Debug.Log("panel " + a_name);
        }
        else if (!panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(true);
            Debug.Log("panel " + a_name);
        }
        return panel;
    }

    internal void DeactivatePanel(string a_name)
    {
        BKPanel panel;
        if (m_panels.TryGetValue(a_name, out panel))
        {
            panel.gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// The layer of short texts shown over the game.
/// </summary>
internal class FloatingTextCanvas : MonoBehaviour
{
    public UIFloatingTextManager uiFloatingTextManager;
}

internal class UIFloatingTextManager : MonoBehaviour
{
    public UILabel floatingText;

    /// <summary>
    /// Shows the text at a screen position given in 0..1 coordinates.
    /// </summary>
    internal void ShowText(string a_text, Vector2 a_position)
    {
        floatingText.transform.localPosition = new Vector3(a_position.x * Screen.width, a_position.y * Screen.height, 0);
        floatingText.text = a_text;
    }
}
