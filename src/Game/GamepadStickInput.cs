/*
 * Supplies the base input handler with a stick direction, read fresh from the HorizontalStick and
 * VerticalStick axes on each property access.
 */
using UnityEngine;

namespace Game
{
    internal class GamepadStickInput : InputHandlerBase
    {
        internal GamepadStickInput(KeyBinding binding, int order = 4) : base(binding, order) { }

        protected override Vector2 StickDirection
        {
            get
            {
                float horizontal = Input.GetAxis("HorizontalStick");
                float vertical = Input.GetAxis("VerticalStick");
                // The components are not normalized, so full diagonal input such as (1, 1) gives a
                // length of about 1.41.
                return new Vector2(horizontal, vertical);
            }
        }
    }
}
