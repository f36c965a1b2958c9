using UnityEngine;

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
    }
}
