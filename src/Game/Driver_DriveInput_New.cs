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

        /// <summary>
        /// Polled once a frame: a change of state is an edge, raised once through Pressed.
        /// </summary>
        internal void Update()
        {
            bool isPressed = CheckState();
            if (isPressed != WasPressed)
            {
                WasPressed = isPressed;
                WasReleased = !isPressed;
                if (Pressed != null)
                {
                    Pressed(isPressed);
                }
            }
        }
    }

    internal class KeyPressBinding : KeyBinding
    {
        internal KeyCode[] Keys;

        /// <summary>
        /// A single key is wrapped in a one-element array so both constructors share one path.
        /// </summary>
        internal KeyPressBinding(KeyCode a_key) : this(new KeyCode[] { a_key })
        {
        }

        internal KeyPressBinding(KeyCode[] a_keys) : base()
        {
            Keys = a_keys;
        }

        /// <summary>
        /// Any of the keys held.
        /// </summary>
        protected override bool ReadInput()
        {
            foreach (KeyCode key in Keys)
            {
                if (Input.GetKey(key))
                {
                    return true;
                }
            }
            return false;
        }

        protected override bool CheckState()
        {
            return !Blocked && ReadInput();
        }
    }

    internal class KeyHoldBinding : KeyBinding
    {
        internal KeyHoldBinding() : base()
        {
        }

        /// <summary>
        /// No key to wait for: the binding is held from its first poll on, for the inputs that are
        /// always read.
        /// </summary>
        protected override bool ReadInput()
        {
            return true;
        }

        protected override bool CheckState()
        {
            return !Blocked && ReadInput();
        }
    }
}
