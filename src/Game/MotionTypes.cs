using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One axis of a sample, as seen from the room (World) and from the phone itself (Local).
    /// </summary>
    internal struct AxisReading
    {
        internal float World;
        internal float Local;
    }

    internal delegate void SignalHandler(LinkedListNode<TimedValue<AxisReading[]>> a_node);
    internal delegate void DriveHandler(float a_ratioX, float a_ratioY);
    internal delegate void StrengthHandler(float a_strength, float a_average);
    internal delegate void PressHandler(bool a_isPressed);
    internal delegate void GyroSource();

    /// <summary>
    /// The movements the phone reports, and the messages it sends the TV about them.
    /// </summary>
    internal enum InputEventType
    {
        None,
        Hold,
        Strength,
        Roll,
        Pitch,
        Shake,
        Still,
        Swing,
        Tilt,
        Flick,
        Drive,
        Backhand,
        Service,
        Forehand,
        Shot
    }

    /// <summary>
    /// Waiting until a movement's condition holds, Active while it does.
    /// </summary>
    internal enum PhaseKind
    {
        Waiting,
        Active
    }

    internal class MovementDataBase
    {
    }

    internal enum InputSlot
    {
        Submit
    }

    /// <summary>
    /// An input read through a key binding, in the order given.
    /// </summary>
    internal abstract class InputHandlerBase
    {
        protected KeyBinding Binding;
        protected int Order;

        internal InputHandlerBase(KeyBinding a_binding, int a_order)
        {
            Binding = a_binding;
            Order = a_order;
        }

        protected abstract Vector2 StickDirection { get; }
    }
}
