/*
 * Reads a comma-separated setup file into court data, character data and a speed table, then
 * serves them by index. Load must run before the getters, since they index the fields and
 * characters lists it fills. SelectCharacterDataByIndex remembers the chosen character, and
 * GetCachedCharacterData returns that choice, falling back to characterIndex until one is made.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Game
{
    internal class BaseGameData
    {
    }

    internal enum DifficultyLevel
    {
        Tutorial,
        Easy,
        Normal,
        Hard
    }

    internal abstract class AGameDesignDatas
    {
    }

    internal class TennisContent
    {
    }

    internal partial class GameSetupData
    {
        private CharacterData cachedCharacter;

        /// <summary>
        /// Reads the courts and the characters, one a line:
        /// "field,name,preview sprite,level to unlock,difficulty" or
        /// "character,name,face sprite,level to unlock", and "speeds," the ball's speed for each
        /// difficulty.
        /// </summary>
        internal void Load(string a_path)
        {
            // Each line is split on commas and routed by its first cell. Lines of any other kind,
            // and empty lines (which split into one empty cell), are skipped. A known kind with
            // too few cells, or a number that won't parse, throws and stops the load.
            foreach (string line in File.ReadAllLines(a_path))
            {
                string[] cells = line.Split(',');
                if (cells[0] == "field")
                {
                    FieldData field = ScriptableObject.CreateInstance<FieldData>();
                    field.name = cells[1];
                    field.previewSpriteName = cells[2];
                    // The invariant culture makes the parse ignore the device's regional number
                    // format.
                    field.levelRequiredToUnlock = int.Parse(cells[3], CultureInfo.InvariantCulture);
                    field.associatedDifficulty = int.Parse(cells[4], CultureInfo.InvariantCulture);
                    fields.Add(field);
                }
                else if (cells[0] == "speeds")
                {
                    // Each speeds line replaces the whole array, so only the last one counts. For
                    // example, "speeds,1.5,2,3" gives a three-entry array: 1.5, 2 and 3.
                    speeds = new float[cells.Length - 1];
                    for (int i = 1; i < cells.Length; i++)
                    {
                        speeds[i - 1] = float.Parse(cells[i], CultureInfo.InvariantCulture);
                    }
                }
                else if (cells[0] == "character")
                {
                    CharacterData character = ScriptableObject.CreateInstance<CharacterData>();
                    character.name = cells[1];
                    // The same cell names both the Unity object and the character.
                    character.characterName = cells[1];
                    character.spriteFaceName = cells[2];
                    character.levelRequiredToUnlock = int.Parse(cells[3], CultureInfo.InvariantCulture);
                    // The menu model's art is missing: a blank object stands in for it.
                    character.prefabMenu = new GameObject(cells[1]);
                    // New GameObjects start active in the scene, so this keeps the object
                    // inactive.
                    character.prefabMenu.SetActive(false);
                    characters.Add(character);
                }
            }
        }

        internal FieldData GetFieldAt(int a_index)
        {
            return fields[a_index];
        }

        internal List<CharacterData> GetCharacterDatas()
        {
            return characters;
        }

        internal CharacterData SelectCharacterDataByIndex(int a_index)
        {
            // Later GetCachedCharacterData calls return this character.
            cachedCharacter = characters[a_index];
            return cachedCharacter;
        }

        internal CharacterData GetCachedCharacterData()
        {
            // If no character has been selected yet, this falls back to the character at
            // characterIndex.
            return cachedCharacter ?? characters[characterIndex];
        }

        /// <summary>
        /// A match on the tutorial court teaches the game.
        /// </summary>
        internal bool IsTutorial()
        {
            // Tutorial is the enum's first member, 0, so this holds only when associatedDifficulty
            // is 0.
            return associatedDifficulty == (int)DifficultyLevel.Tutorial;
        }
    }
}
