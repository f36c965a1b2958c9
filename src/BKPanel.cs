using UnityEngine;

/// <summary>
/// A screen of the UI, shown and hidden by the UI manager.
/// </summary>
public class BKPanel : MonoBehaviour
{
}

/// <summary>
/// A screen of the menus.
/// </summary>
public class BKMenuPanel : BKPanel
{
}
