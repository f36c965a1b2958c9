/*
 * Holds match setup in a partial class: intro, outro and bonus flags, chosen field and character
 * indices, a speed table, the selected field with the difficulty it carries, and lists of fields
 * and characters plus content grouped by level. SelectedField falls back to the first field when
 * none is chosen. SpeedOverride stores a value only while its override is switched on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    internal partial class GameSetupData : BaseGameData
    {
        internal bool HasIntro;

        internal bool HasOutro;

        internal bool HasBonus;

        internal int fieldIndex;

        internal int characterIndex;

        internal int associatedDifficulty;

        internal float[] speeds;

        private DifficultyLevel difficulty = DifficultyLevel.Normal;

        private List<FieldData> fields = new List<FieldData>();

        private List<CharacterData> characters = new List<CharacterData>();

        private AGameDesignDatas designDatas;

        private bool speedOverrideEnabled;

        internal FieldData selectedField;

        private float speedOverride = -1f;

        protected Dictionary<int, List<TennisContent>> contentsByLevel;

        public GameSetupData()
        {
            contentsByLevel = new Dictionary<int, List<TennisContent>>();
        }

        /// <summary>
        /// 0 switches the override on and -1 switches it off; any other value is stored only while
        /// it is on. So setting 1.5 then 0 leaves 0, while 0 then 1.5 leaves 1.5; -1 leaves the
        /// stored value unchanged.
        /// </summary>
        internal float SpeedOverride
        {
            get
            {
                return speedOverride;
            }
            set
            {
                if (value == 0f)
                {
                    speedOverrideEnabled = true;
                }
                if (value == -1f)
                {
                    speedOverrideEnabled = false;
                }
                if (speedOverrideEnabled)
                {
                    speedOverride = value;
                }
            }
        }

        internal DifficultyLevel Difficulty
        {
            get
            {
                return difficulty;
            }
        }

        internal FieldData SelectedField
        {
            get
            {
                // With no field chosen, this falls back to the field at index 0.
                if (selectedField)
                {
                    return selectedField;
                }
                return GetFieldAt(0);
            }
            set
            {
                // value must not be null, since its associatedDifficulty is copied before the
                // field is stored.
                associatedDifficulty = value.associatedDifficulty;
                selectedField = value;
            }
        }

        internal int FieldCount
        {
            get
            {
                return fields.Count;
            }
        }
    }
}
