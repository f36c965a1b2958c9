using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Holds gyroscope samples in time windows of Duration seconds and keeps four swing buckets for
    /// the detectors.
    /// </summary>
    internal class GyroSwingTracker
    {
        private SampleWindow<TimedValue<AxisReading[]>> rawSamples;
        private SampleWindow<TimedValue<Vector3>> attitudeSamples;
        protected float[] AxisBuffer;
        protected float Threshold = 0.3f;
        protected LinkedList<TimedValue<float[]>> SpeedSamples;
        protected LinkedList<TimedValue<float[]>> AngleSamples;
        protected SwingBucket[] Buckets;
        private SwingBucket firstBucket;
        private SwingBucket secondBucket;
        private SwingBucket thirdBucket;
        private SwingBucket fourthBucket;
        private Vector3 referenceVector;
        private Vector3 previousVector;
        private int sampleIndex;
        protected Quaternion CurrentAttitude = Quaternion.identity;
        private float elapsedTime;
        private float scale = 1.0f;
        private bool isCalibrated;
        protected float SampleDuration;
        protected GyroSource Gyro;

        internal GyroSwingTracker(float a_duration)
        {
            SampleDuration = a_duration;
            // Four slots, one per axis reading the tracker exposes through AxisValues.
            AxisBuffer = new float[4];
            // Turning the gyroscope on here means building a tracker starts sensor sampling on the
            // device.
            Input.gyro.enabled = true;
            referenceVector = default(Vector3);
            firstBucket = new SwingBucket();
            secondBucket = new SwingBucket();
            thirdBucket = new SwingBucket();
            fourthBucket = new SwingBucket();
            // Buckets shares the same four objects as the named fields, so a change through either
            // is seen by both.
            Buckets = new SwingBucket[] { firstBucket, secondBucket, thirdBucket, fourthBucket };
            // Duration reads SampleDuration, so it must be assigned above before the windows are
            // sized.
            rawSamples = new SampleWindow<TimedValue<AxisReading[]>>(Duration);
            attitudeSamples = new SampleWindow<TimedValue<Vector3>>(Duration);
            SpeedSamples = new LinkedList<TimedValue<float[]>>();
            AngleSamples = new LinkedList<TimedValue<float[]>>();
            CurrentAttitude = Quaternion.identity;
        }

        internal SampleWindow<TimedValue<AxisReading[]>> SampleWindow
        {
            get
            {
                return rawSamples;
            }
        }

        internal float[] AxisValues
        {
            get
            {
                return AxisBuffer;
            }
        }

        internal LinkedList<TimedValue<float[]>> AngleHistory
        {
            get
            {
                return AngleSamples;
            }
        }

        internal SwingBucket FirstBucket
        {
            get
            {
                return firstBucket;
            }
        }

        internal SwingBucket SecondBucket
        {
            get
            {
                return secondBucket;
            }
        }

        internal SwingBucket ThirdBucket
        {
            get
            {
                return thirdBucket;
            }
        }

        internal SwingBucket FourthBucket
        {
            get
            {
                return fourthBucket;
            }
        }

        internal Quaternion Attitude
        {
            get
            {
                return CurrentAttitude;
            }
        }

        internal float Duration
        {
            get
            {
                return SampleDuration;
            }
        }

        /// <summary>
        /// Compares only the first three buckets; fourthBucket is never chosen here. Ties keep the
        /// earlier bucket.
        /// </summary>
        internal SwingBucket MaxXBucket
        {
            get
            {
                SwingBucket bucket = firstBucket;
                if (bucket.XDelta < secondBucket.XDelta)
                {
                    bucket = secondBucket;
                }
                if (bucket.XDelta < thirdBucket.XDelta)
                {
                    bucket = thirdBucket;
                }
                return bucket;
            }
        }

        /// <summary>
        /// Same selection as MaxXBucket but on YDelta, again over the first three buckets only.
        /// </summary>
        internal SwingBucket MaxYBucket
        {
            get
            {
                SwingBucket bucket = firstBucket;
                if (bucket.YDelta < secondBucket.YDelta)
                {
                    bucket = secondBucket;
                }
                if (bucket.YDelta < thirdBucket.YDelta)
                {
                    bucket = thirdBucket;
                }
                return bucket;
            }
        }

        internal int WindowCount
        {
            get
            {
                return rawSamples.Count;
            }
        }
    }

    /// <summary>
    /// XDelta uses World readings while YDelta uses Local readings; XStart, XEnd, YStart and YEnd
    /// must all be set before either is read.
    /// </summary>
    internal class SwingBucket
    {
        internal TimedValue<AxisReading> XStart;
        internal TimedValue<AxisReading> XEnd;
        internal TimedValue<AxisReading> YStart;
        internal TimedValue<AxisReading> YEnd;
        internal float Peak;
        internal Quaternion Rotation = Quaternion.identity;

        internal SwingBucket()
        {
        }

        internal float XDelta
        {
            get
            {
                return XEnd.Values.World - XStart.Values.World;
            }
        }

        internal float YDelta
        {
            get
            {
                return YEnd.Values.Local - YStart.Values.Local;
            }
        }
    }

    /// <summary>
    /// Duration is how much time a sample covers; SampleWindow adds it up to decide when to trim.
    /// </summary>
    internal class TimedSample
    {
        protected float TimeStamp;
        protected float Length;

        internal TimedSample(float a_duration, float a_time)
        {
            Length = a_duration;
            TimeStamp = a_time;
        }

        internal float Time
        {
            get
            {
                return TimeStamp;
            }
            set
            {
                TimeStamp = value;
            }
        }

        internal float Duration
        {
            get
            {
                return Length;
            }
            set
            {
                Length = value;
            }
        }
    }

    internal class TimedValue<T> : TimedSample
    {
        protected T Payload;

        internal TimedValue(T a_value, float a_duration, float a_time) : base(a_duration, a_time)
        {
            Payload = a_value;
        }

        internal T Values
        {
            get
            {
                return Payload;
            }
            set
            {
                Payload = value;
            }
        }
    }

    /// <summary>
    /// A linked list that keeps the newest samples whose summed Duration is at most Capacity,
    /// dropping the oldest first.
    /// </summary>
    internal class SampleWindow<T> : LinkedList<T> where T : TimedSample
    {
        protected float Capacity;
        protected float Total;

        internal SampleWindow(float a_capacity)
        {
            Capacity = a_capacity;
        }

        internal float TotalDuration
        {
            get
            {
                return Total;
            }
        }

        internal void Reset()
        {
            Total = 0.0f;
            Clear();
        }

        /// <summary>
        /// Appending returns the nodes trimmed from the front, already detached, so callers can
        /// react to what left the window.
        /// </summary>
        internal List<LinkedListNode<T>> Append(T a_sample)
        {
            AddLast(a_sample);
            Total += a_sample.Duration;
            return Trim();
        }

        internal List<LinkedListNode<T>> Trim()
        {
            List<LinkedListNode<T>> removed = new List<LinkedListNode<T>>();
            LinkedListNode<T> node = First;
            // Trimming stops once the total fits or the list is empty. Example: capacity 0.5,
            // samples of 0.2 each; a third sample makes 0.6, so the oldest leaves and 0.4 remains.
            while (Total > Capacity && node != null)
            {
                removed.Add(node);
                RemoveFirst();
                Total -= node.Value.Duration;
                node = First;
            }
            return removed;
        }
    }
}
