using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Owns both swing detectors and an idle movement, all sharing one tracker.
    /// </summary>
    internal class GestureDetector
    {
        internal DriveDetector Drive;
        internal BackhandDetector Backhand;
        internal IdleMovement Idle;

        internal GestureDetector(GyroSwingTracker a_tracker)
        {
            Drive = new DriveDetector(a_tracker, this);
            Backhand = new BackhandDetector(a_tracker, this);
            Idle = new IdleMovement(a_tracker);
        }

        /// <summary>
        /// True while either a drive or a backhand is in progress.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                return Drive.IsDriving || Backhand.IsActive;
            }
        }

        internal void Update()
        {
            Drive.Update();
            Backhand.Update();
            Idle.Detect();
        }

        /// <summary>
        /// How far the phone must be pushed along its forward vector (m/s^2) to start a backhand
        /// and a forehand: the side the ball comes to gets the low margin, so a swing back before a
        /// stroke does not start the other side.
        /// </summary>
        internal void SetMarginForwardVectorThresholds(float a_backhandMargin, float a_forehandMargin)
        {
            Backhand.SetMargin(a_backhandMargin);
            Drive.SetMargin(a_forehandMargin);
        }

        /// <summary>
        /// Raises the handler with how far the phone turned in its widest quarter of the window,
        /// about the room's vertical (x) and about its own width (y); a quarter turn gives 1.
        /// </summary>
        internal static void RaiseTurn(DriveHandler a_handler, GyroSwingTracker a_tracker)
        {
            if (a_handler != null)
            {
                a_handler(a_tracker.MaxXBucket.XDelta / 90.0f, a_tracker.MaxYBucket.YDelta / 90.0f);
            }
        }
    }

    internal partial class DriveDetector
    {
        internal DriveHandler OnEnter;
        internal StrengthHandler OnStrength;
        internal DriveHandler OnEnd;
        protected GyroSwingTracker Tracker;
        protected DriveStartMovement StartMovement;
        protected FlickSpeedMovement FlickSpeed;
        protected BackhandAverageMovement BackhandAverage;
        protected bool Driving;
        protected float Strength;
        protected TimedValue<AxisReading[]> Sample;
        protected GestureDetector Owner;

        internal DriveDetector(GyroSwingTracker a_tracker, GestureDetector a_owner)
        {
            Tracker = a_tracker;
            Owner = a_owner;
            StartMovement = new DriveStartMovement(a_tracker);
            FlickSpeed = new FlickSpeedMovement(a_tracker);
            BackhandAverage = new BackhandAverageMovement(a_tracker);
            // A threshold crossing on the backhand average and the start trigger both go to
            // HandleStart, so either can begin a drive.
            BackhandAverage.ThresholdCrossed += new ThresholdMovement.ThresholdHandler(HandleStart);
            StartMovement.Triggered += new SignalHandler(HandleStart);
            FlickSpeed.ThresholdCrossed += new ThresholdMovement.ThresholdHandler(HandleFlick);
        }

        internal bool IsDriving
        {
            get
            {
                return Driving;
            }
        }

        internal void Update()
        {
            StartMovement.Detect();
            BackhandAverage.Detect();
            FlickSpeed.Detect();
        }

        internal void SetMargin(float a_margin)
        {
            StartMovement.ScaledSensitivity = a_margin;
        }

        /// <summary>
        /// Begins a drive on that sample, unless a stroke of either side is going on.
        /// </summary>
        protected void HandleStart(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            if (!Owner.IsActive)
            {
                Driving = true;
                Sample = a_node.Value;
                GestureDetector.RaiseTurn(OnEnter, Tracker);
            }
        }

        /// <summary>
        /// A forward push is over: it begins the drive if it peaked past the margin, then gives
        /// the drive its peak magnitude and the average from the peak.
        /// </summary>
        protected void HandleStart(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average)
        {
            if (!Driving && a_peakNode.Value.Values[2].Local > StartMovement.ScaledSensitivity)
            {
                HandleStart(a_peakNode);
            }
            if (Driving)
            {
                Strength = a_peakNode.Value.Values[3].Local;
                if (OnStrength != null)
                {
                    OnStrength(Strength, a_average);
                }
            }
        }

        /// <summary>
        /// The whole stroke is over: so is the drive.
        /// </summary>
        protected void HandleFlick(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average)
        {
            if (Driving)
            {
                Driving = false;
                GestureDetector.RaiseTurn(OnEnd, Tracker);
            }
        }
    }

    internal partial class BackhandDetector
    {
        internal DriveHandler OnEnter;
        internal StrengthHandler OnStrength;
        internal DriveHandler OnEnd;
        protected GyroSwingTracker Tracker;
        protected DriveMovement Drive;
        protected FlickMovement Flick;
        protected BackhandMovement Backhand;
        protected bool Active;
        protected float Strength;
        protected TimedValue<AxisReading[]> Sample;
        protected GestureDetector Owner;

        /// <summary>
        /// Built like DriveDetector but from the Drive, Flick and Backhand movements.
        /// </summary>
        internal BackhandDetector(GyroSwingTracker a_tracker, GestureDetector a_owner)
        {
            Tracker = a_tracker;
            Owner = a_owner;
            Drive = new DriveMovement(a_tracker);
            Flick = new FlickMovement(a_tracker);
            Backhand = new BackhandMovement(a_tracker);
            Backhand.ThresholdCrossed += new ThresholdMovement.ThresholdHandler(HandleStart);
            Drive.Triggered += new SignalHandler(HandleStart);
            Flick.ThresholdCrossed += new ThresholdMovement.ThresholdHandler(HandleFlick);
        }

        internal bool IsActive
        {
            get
            {
                return Active;
            }
        }

        internal void Update()
        {
            Drive.Detect();
            Backhand.Detect();
            Flick.Detect();
        }

        internal void SetMargin(float a_margin)
        {
            Drive.ScaledSensitivity = a_margin;
        }

        /// <summary>
        /// Begins a backhand on that sample, unless a stroke of either side is going on.
        /// </summary>
        protected void HandleStart(LinkedListNode<TimedValue<AxisReading[]>> a_node)
        {
            if (!Owner.IsActive)
            {
                Active = true;
                Sample = a_node.Value;
                GestureDetector.RaiseTurn(OnEnter, Tracker);
            }
        }

        /// <summary>
        /// A backward push is over: it begins the backhand if it peaked past the margin, then
        /// gives the backhand its peak magnitude and the average from the peak.
        /// </summary>
        protected void HandleStart(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average)
        {
            if (!Active && -a_peakNode.Value.Values[2].Local > Drive.ScaledSensitivity)
            {
                HandleStart(a_peakNode);
            }
            if (Active)
            {
                Strength = a_peakNode.Value.Values[3].Local;
                if (OnStrength != null)
                {
                    OnStrength(Strength, a_average);
                }
            }
        }

        /// <summary>
        /// The whole stroke is over: so is the backhand.
        /// </summary>
        protected void HandleFlick(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average)
        {
            if (Active)
            {
                Active = false;
                GestureDetector.RaiseTurn(OnEnd, Tracker);
            }
        }
    }
}
