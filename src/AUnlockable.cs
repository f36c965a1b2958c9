using UnityEngine;

/// <summary>
/// Game data that opens at a player level.
/// </summary>
public abstract class AUnlockable : ScriptableObject
{
    internal int levelRequiredToUnlock;

    internal bool IsLocked(int a_playerLevel)
    {
        return a_playerLevel < levelRequiredToUnlock;
    }

    internal virtual void SetCount(int a_count)
    {
    }
}

/// <summary>
/// A court: its preview and the difficulty of a match on it.
/// </summary>
internal class FieldData : AUnlockable
{
    internal string previewSpriteName;
    internal int associatedDifficulty;
}

/// <summary>
/// A character: its name, face and menu model.
/// </summary>
internal class CharacterData : AUnlockable
{
    internal string characterName;
    internal string spriteFaceName;
    internal GameObject prefabMenu;
}
