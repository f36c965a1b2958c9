using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Base for one movement kind: Detect is evaluated against the shared tracker, and Phase starts
    /// at Waiting.
    /// </summary>
    internal abstract class MovementState
    {
        protected GyroSwingTracker Tracker;
        protected InputEventType Movement;
        protected PhaseKind Phase;

        internal abstract bool Detect();

        /// <summary>
        /// Below these the phone is at rest (m/s^2 and rad/s); past TurnRate it is turning (rad/s).
        /// </summary>
        protected const float RestLevel = 0.25f;
        protected const float TurnRate = 3.0f;

        /// <summary>
        /// The parameterless constructor leaves Tracker null and Phase at its default, so
        /// subclasses built with it cannot read the tracker.
        /// </summary>
        internal MovementState()
        {
        }

        internal MovementState(GyroSwingTracker a_tracker)
        {
            Tracker = a_tracker;
            Movement = InputEventType.None;
            Phase = PhaseKind.Waiting;
        }

        internal InputEventType MovementType
        {
            get
            {
                return Movement;
            }
        }

        internal PhaseKind Stage
        {
            get
            {
                return Phase;
            }
        }

        /// <summary>
        /// Null unless a subclass supplies data; handlers receiving MovementData must allow for
        /// null.
        /// </summary>
        internal virtual MovementData Data
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The readings of the newest sample in the tracker's window.
        /// </summary>
        protected AxisReading[] Newest
        {
            get
            {
                return Tracker.SampleWindow.Last.Value.Values;
            }
        }

        /// <summary>
        /// The phone's top leans more than 45 degrees away from the room's vertical.
        /// </summary>
        protected bool IsTilted
        {
            get
            {
                return Vector3.Angle(Tracker.Attitude * Vector3.up, Vector3.up) > 45.0f;
            }
        }

        /// <summary>
        /// True on the first sample the condition holds; the phase stays Active until it stops
        /// holding, so a movement is found once each time it begins.
        /// </summary>
        protected bool Begins(bool a_condition)
        {
            bool begins = a_condition && Phase == PhaseKind.Waiting;
            Phase = a_condition ? PhaseKind.Active : PhaseKind.Waiting;
            return begins;
        }

        /// <summary>
        /// The same, raising the handler with the newest sample when the movement begins.
        /// </summary>
        protected bool Begins(bool a_condition, SignalHandler a_handler)
        {
            bool begins = Begins(a_condition);
            if (begins && a_handler != null)
            {
                a_handler(Tracker.SampleWindow.Last);
            }
            return begins;
        }
    }

    internal partial class HoldMovement : MovementState
    {
        internal HoldMovement()
        {
            Movement = InputEventType.Hold;
        }

        internal HoldMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Hold;
        }

        /// <summary>
        /// The phone held at rest while tilted.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(IsTilted && Newest[3].Local < RestLevel && Tracker.AxisValues[3] < RestLevel);
        }
    }

    internal class MovementData : MovementDataBase
    {
        internal float Sensitivity = 0.5f;

        public MovementData()
        {
        }
    }

    internal class MovementController
    {
        protected GyroSwingTracker Tracker;
        protected List<MovementState> States;
        internal MovementHandler OnMovement;
        internal GestureDetector Detector;
        internal bool IsEnabled = true;

        internal MovementController()
        {
            // One tracker with a half-second window is shared by the controller and every detector
            // it builds.
            Tracker = new GyroSwingTracker(0.5f);
            States = new List<MovementState>();
            Detector = new GestureDetector(Tracker);
            States.AddRange(new MovementState[]
            {
                new HoldMovement(Tracker), new StrengthMovement(Tracker), new RollMovement(Tracker), new PitchMovement(Tracker),
                new ShakeMovement(Tracker), new StillMovement(Tracker), new SwingMovement(Tracker), new TiltMovement(Tracker)
            });
        }

        /// <summary>
        /// Once a frame: samples the phone, runs the gesture detectors, and raises OnMovement from
        /// this phone (client -1) for each of its movements that begins.
        /// </summary>
        internal void Update()
        {
            if (!IsEnabled)
            {
                return;
            }
            Tracker.Update(Time.deltaTime);
            Detector.Update();
            foreach (MovementState state in States)
            {
                if (state.Detect() && OnMovement != null)
                {
                    OnMovement(-1, state.MovementType, state.Data);
                }
            }
        }

        internal GyroSwingTracker GyroTracker
        {
            get
            {
                return Tracker;
            }
        }

        internal delegate void MovementHandler(int a_clientId, InputEventType movement, MovementData a_data);
    }

    internal partial class StrengthMovement : MovementState
    {
        internal StrengthMovement()
        {
            Movement = InputEventType.Strength;
        }

        internal StrengthMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Strength;
        }

        /// <summary>
        /// A push of 6 m/s^2 or more, a full-strength shot.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Newest[3].World >= 6.0f);
        }
    }

    internal partial class RollMovement : MovementState
    {
        internal RollMovement()
        {
            Movement = InputEventType.Roll;
        }

        internal RollMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Roll;
        }

        /// <summary>
        /// The phone turning about the room's forward axis.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Mathf.Abs(Tracker.AxisValues[2]) > TurnRate);
        }
    }

    internal partial class PitchMovement : MovementState
    {
        internal PitchMovement()
        {
            Movement = InputEventType.Pitch;
        }

        internal PitchMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Pitch;
        }

        /// <summary>
        /// The phone turning about the room's side axis.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Mathf.Abs(Tracker.AxisValues[0]) > TurnRate);
        }
    }

    internal partial class ShakeMovement : MovementState
    {
        internal ShakeMovement()
        {
            Movement = InputEventType.Shake;
        }

        internal ShakeMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Shake;
        }

        /// <summary>
        /// A jolt of 20 m/s^2 or more.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Newest[3].World >= 20.0f);
        }
    }

    internal partial class StillMovement : MovementState
    {
        internal StillMovement()
        {
            Movement = InputEventType.Still;
        }

        internal StillMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Still;
        }

        /// <summary>
        /// The phone come to rest: still now, moving in the last two quarters of the window.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Newest[3].Local < RestLevel && Mathf.Max(Tracker.FirstBucket.Peak, Tracker.SecondBucket.Peak) >= RestLevel);
        }
    }

    internal partial class SwingMovement : MovementState
    {
        internal SwingMovement()
        {
            Movement = InputEventType.Swing;
        }

        internal SwingMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Swing;
        }

        /// <summary>
        /// The phone turning about the room's vertical.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Mathf.Abs(Tracker.AxisValues[1]) > TurnRate);
        }
    }

    internal partial class TiltMovement : MovementState
    {
        internal TiltMovement()
        {
            Movement = InputEventType.Tilt;
        }

        internal TiltMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Tilt;
        }

        /// <summary>
        /// The phone leaning over.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(IsTilted);
        }
    }

    /// <summary>
    /// ScaledSensitivity reads Sensitivity times Gain but its setter writes only the raw
    /// Sensitivity; WeightedSensitivity uses Factor instead. Example: Sensitivity 2, Gain 1.5 gives
    /// 3.
    /// </summary>
    internal abstract class TimedMovementBase : MovementState
    {
        protected float Floor;
        protected float Ceiling;
        protected float Sensitivity = 2.0f;
        internal float Gain = 1.0f;
        internal float Factor = 1.0f;

        internal TimedMovementBase(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            // A crossing begins past Ceiling and ends back under Floor (m/s^2). Ceiling stays at
            // or under the smallest margin, so a swing that starts always has a crossing to end it.
            Ceiling = 0.5f;
            Floor = RestLevel;
        }

        internal float ScaledSensitivity
        {
            get
            {
                return Sensitivity * Gain;
            }
            set
            {
                Sensitivity = value;
            }
        }

        internal float Amplitude
        {
            get
            {
                return Gain;
            }
            set
            {
                Gain = value;
            }
        }

        internal float WeightedSensitivity
        {
            get
            {
                return Sensitivity * Factor;
            }
        }

        internal float Multiplier
        {
            get
            {
                return Factor;
            }
            set
            {
                Factor = value;
            }
        }
    }

    internal partial class IdleMovement : ThresholdMovement
    {
        /// <summary>
        /// Movement is left at the base default of None.
        /// </summary>
        internal IdleMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
        }

        /// <summary>
        /// The phone leaves rest: the magnitude in the room goes past Ceiling.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].World > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].World < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    internal partial class FlickMovement : ThresholdMovement
    {
        internal FlickMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Flick;
        }

        /// <summary>
        /// The whole stroke, whichever way: the magnitude past Ceiling until it is back under
        /// Floor.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].Local > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].Local < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    internal partial class DriveMovement : TimedMovementBase
    {
        internal SignalHandler Triggered;

        internal DriveMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Drive;
        }

        /// <summary>
        /// The backhand's start: the phone pushed backwards along its forward vector past the
        /// margin (ScaledSensitivity, m/s^2); Triggered with that sample.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(-Newest[2].Local > ScaledSensitivity, Triggered);
        }
    }

    internal partial class BackhandMovement : ThresholdMovement
    {
        internal BackhandMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Backhand;
        }

        /// <summary>
        /// Averages the Local value of axis 3 from the sample before LastNode back to PeakNode,
        /// inclusive. LastNode and PeakNode must be set and PeakNode must lie at or before it; with
        /// no samples in range it returns 0.
        /// </summary>
        protected override float AverageValue
        {
            get
            {
                LinkedListNode<TimedValue<AxisReading[]>> node = LastNode.Previous;
                float sum = 0.0f;
                int count = 0;
                while (node != null && node.Value.Time >= PeakNode.Value.Time)
                {
                    sum += node.Value.Values[3].Local;
                    count++;
                    node = node.Previous;
                }
                if (count > 0)
                {
                    sum /= count;
                }
                return sum;
            }
        }

        /// <summary>
        /// A backhand stroke: the phone pushed backwards along its forward vector past Ceiling,
        /// until the push is back under Floor.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return -a_node.Value.Values[2].Local > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return -a_node.Value.Values[2].Local < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    internal partial class FlickSpeedMovement : ThresholdMovement
    {
        internal FlickSpeedMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Flick;
        }

        /// <summary>
        /// Same backward average as BackhandMovement, but over axis 0. Example: Local values 2, 4
        /// and 6 in range give 4.
        /// </summary>
        protected override float AverageValue
        {
            get
            {
                float total = 0.0f;
                int samples = 0;
                for (LinkedListNode<TimedValue<AxisReading[]>> current = LastNode.Previous;
                     current != null && current.Value.Time >= PeakNode.Value.Time;
                     current = current.Previous)
                {
                    total += current.Value.Values[0].Local;
                    samples++;
                }
                if (samples > 0)
                {
                    total /= samples;
                }
                return total;
            }
        }

        /// <summary>
        /// The whole stroke, whichever way, as FlickMovement.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].Local > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].Local < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    internal partial class DriveStartMovement : TimedMovementBase
    {
        internal SignalHandler Triggered;

        internal DriveStartMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Drive;
        }

        /// <summary>
        /// The forehand's start: the phone pushed along its forward vector past the margin
        /// (ScaledSensitivity, m/s^2); Triggered with that sample.
        /// </summary>
        internal override bool Detect()
        {
            return Begins(Newest[2].Local > ScaledSensitivity, Triggered);
        }
    }

    internal partial class BackhandAverageMovement : ThresholdMovement
    {
        internal BackhandAverageMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Backhand;
        }

        /// <summary>
        /// Equivalent to BackhandMovement.AverageValue; the loop leaves as soon as a sample older
        /// than the peak is met.
        /// </summary>
        protected override float AverageValue
        {
            get
            {
                float average = 0.0f;
                int visited = 0;
                LinkedListNode<TimedValue<AxisReading[]>> entry = LastNode.Previous;
                while (entry != null)
                {
                    if (entry.Value.Time < PeakNode.Value.Time)
                    {
                        break;
                    }
                    average += entry.Value.Values[3].Local;
                    visited++;
                    entry = entry.Previous;
                }
                if (visited > 0)
                {
                    average /= visited;
                }
                return average;
            }
        }

        /// <summary>
        /// A forehand stroke: the phone pushed along its forward vector past Ceiling, until the
        /// push is back under Floor.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[2].Local > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[2].Local < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    internal partial class BackhandIdleMovement : ThresholdMovement
    {
        internal BackhandIdleMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
            Movement = InputEventType.Backhand;
        }

        /// <summary>
        /// The phone leaves rest backwards: pushed against its forward vector past Ceiling, until
        /// it is at rest again.
        /// </summary>
        protected override bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return -a_node.Value.Values[2].Local > Ceiling;
        }

        protected override bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            return a_node.Value.Values[3].Local < Floor;
        }

        protected override void ResetState()
        {
            StartNode = PeakNode = LastNode = null;
        }
    }

    /// <summary>
    /// Tracks the start, peak, last and current nodes of one threshold crossing in the raw window;
    /// subclasses define rising, falling and reset.
    /// </summary>
    internal abstract class ThresholdMovement : TimedMovementBase
    {
        internal SignalHandler Triggered;
        internal ThresholdHandler ThresholdCrossed;
        protected LinkedListNode<TimedValue<AxisReading[]>> StartNode;
        protected LinkedListNode<TimedValue<AxisReading[]>> PeakNode;
        protected LinkedListNode<TimedValue<AxisReading[]>> LastNode;
        protected LinkedListNode<TimedValue<AxisReading[]>> CurrentNode;
        protected bool IsTriggered;

        protected abstract bool IsRising(LinkedListNode<TimedValue<AxisReading[]>> a_node);
        protected abstract bool IsFalling(LinkedListNode<TimedValue<AxisReading[]>> a_node);
        protected abstract void ResetState();

        internal ThresholdMovement(GyroSwingTracker a_tracker) : base(a_tracker)
        {
        }

        /// <summary>
        /// Follows one crossing over the newest sample: Triggered with the sample that rises,
        /// then ThresholdCrossed with the enter, peak (largest magnitude) and exit samples and the
        /// average once one falls; true on that sample.
        /// </summary>
        internal override bool Detect()
        {
            CurrentNode = Tracker.SampleWindow.Last;
            if (!IsTriggered)
            {
                IsTriggered = IsRising(CurrentNode);
                if (IsTriggered)
                {
                    Phase = PhaseKind.Active;
                    StartNode = PeakNode = CurrentNode;
                    if (Triggered != null)
                    {
                        Triggered(CurrentNode);
                    }
                }
                return false;
            }
            if (!IsFalling(CurrentNode))
            {
                if (CurrentNode.Value.Values[3].Local > PeakNode.Value.Values[3].Local)
                {
                    PeakNode = CurrentNode;
                }
                return false;
            }
            IsTriggered = false;
            Phase = PhaseKind.Waiting;
            LastNode = CurrentNode;
            if (ThresholdCrossed != null)
            {
                ThresholdCrossed(StartNode, PeakNode, LastNode, AverageValue);
            }
            ResetState();
            return true;
        }

        /// <summary>
        /// By default this is just the current sample's Local axis 3, not an average; CurrentNode
        /// must be set.
        /// </summary>
        protected virtual float AverageValue
        {
            get
            {
                return CurrentNode.Value.Values[3].Local;
            }
        }

        internal override MovementData Data
        {
            get
            {
                // Builds a new SpeedData on every read from the World value of axis 3 of
                // CurrentNode.
                return new SpeedData() { Speed = CurrentNode.Value.Values[3].World };
            }
        }

        internal delegate void ThresholdHandler(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average);
    }

    internal class SpeedData : MovementData
    {
        internal float Speed;

        public SpeedData()
        {
        }
    }
}
