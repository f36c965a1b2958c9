using UnityEngine;

namespace Game
{
    /// <summary>
    /// Subclasses read the raw input and check its state; WasPressed and WasReleased hold the
    /// latest edge, and Pressed is raised on it.
    /// </summary>
    internal abstract class KeyBinding
    {
        internal bool WasPressed = false;
        internal bool WasReleased = false;

        internal PressHandler Pressed;
        protected bool Blocked = false;

        internal KeyBinding()
        {
            Blocked = false;
        }

        internal bool IsBlocked
        {
            get
            {
                return Blocked;
            }
        }

        protected abstract bool ReadInput();
        protected abstract bool CheckState();
    }

    internal class KeyPressBinding : KeyBinding
    {
        internal KeyCode[] Keys;

        /// <summary>
        /// A single key is wrapped in a one-element array so both constructors share one path.
        /// </summary>
        internal KeyPressBinding(KeyCode a) : this(new KeyCode[] { a })
        {
        }

        internal KeyPressBinding(KeyCode[] a) : base()
        {
            Keys = a;
        }
    }

    internal class KeyHoldBinding : KeyBinding
    {
        internal KeyHoldBinding() : base()
        {
        }
    }
}
