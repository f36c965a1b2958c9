/*
 * Samples the phone's gyro and accelerometer once a frame and keeps the last Duration seconds of
 * the readings. It keeps a window of accelerations without gravity (phone and room axes, magnitude
 * at index 3), a history of room-frame rotation rates, a history of the signed angles turned, and
 * four quarter-window buckets of the unsigned turn so far. Update must run every frame with that
 * frame's delta; the detectors then read SampleWindow.Last, AxisValues, the buckets and Attitude.
 * The window is trimmed by its summed sample durations, and the two float histories by timestamp
 * against the elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    internal class GyroSwingTracker
    {
        /// <summary>
        /// The acceleration window, capped by the sum of its samples' durations at SampleDuration.
        /// </summary>
        private SampleWindow<TimedValue<AxisReading[]>> rawSamples;
        private SampleWindow<TimedValue<Vector3>> attitudeSamples;
        /// <summary>
        /// The latest room-frame rotation rate. Each Update puts a new array here, so an array read
        /// on an earlier frame keeps its old values.
        /// </summary>
        protected float[] AxisBuffer;
        protected float Threshold = 0.3f;
        protected LinkedList<TimedValue<float[]>> SpeedSamples;
        protected LinkedList<TimedValue<float[]>> AngleSamples;
        /// <summary>
        /// The same four buckets, newest first; the array is rebuilt on each shift so its order
        /// follows the fields.
        /// </summary>
        protected SwingBucket[] Buckets;
        private SwingBucket firstBucket;
        private SwingBucket secondBucket;
        private SwingBucket thirdBucket;
        private SwingBucket fourthBucket;
        private Vector3 referenceVector;
        private Vector3 previousVector;
        private int sampleIndex;
        /// <summary>
        /// Input.gyro.attitude as read in the last Update; identity until the first one.
        /// </summary>
        protected Quaternion CurrentAttitude = Quaternion.identity;
        /// <summary>
        /// The sum of every delta passed to Update, and the time stamped on each sample and history
        /// entry.
        /// </summary>
        private float elapsedTime;
        private float scale = 1.0f;
        private bool isCalibrated;
        protected float SampleDuration;
        protected GyroSource Gyro;
        /// <summary>
        /// Signed degrees turned about each room axis since construction.
        /// </summary>
        private Vector3 turnedAngles;
        /// <summary>
        /// Unsigned degrees turned since construction: World about the room's vertical, Local about
        /// the phone's own x axis.
        /// </summary>
        private AxisReading turnedTotal;

        /// <summary>
        /// Unity reports the acceleration in g; the samples hold it in m/s^2.
        /// </summary>
        private const float StandardGravity = 9.81f;

        internal GyroSwingTracker(float a_duration)
        {
            // Set first, because the windows below read it through Duration.
            SampleDuration = a_duration;
            AxisBuffer = new float[4];
            // Unity reports attitude and rotation rate only once the gyroscope is enabled.
            Input.gyro.enabled = true;
            referenceVector = default(Vector3);
            firstBucket = new SwingBucket();
            secondBucket = new SwingBucket();
            thirdBucket = new SwingBucket();
            fourthBucket = new SwingBucket();
            Buckets = new SwingBucket[] { firstBucket, secondBucket, thirdBucket, fourthBucket };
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

        internal SwingBucket MaxXBucket
        {
            get
            {
                // Only the first three buckets are compared, so the fourth is never chosen. A tie
                // keeps the newer bucket: with XDeltas 10, 10 and 4 the first is returned. The
                // buckets get their ends in the first Update, so that must run before this is
                // read.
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

        internal SwingBucket MaxYBucket
        {
            get
            {
                // The same rule, on YDelta.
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

        /// <summary>
        /// Samples Input.gyro once a frame. The window gets the acceleration without gravity on the
        /// three axes and its magnitude at index 3; the speed samples the rotation rate in the room
        /// (rad/s, magnitude last), the angle history the angles turned about the room's axes since
        /// the start (degrees).
        /// </summary>
        internal void Update(float a_deltaTime)
        {
            // The clock moves first, so this frame's samples are stamped with a time that includes
            // its delta.
            elapsedTime += a_deltaTime;
            CurrentAttitude = Input.gyro.attitude;
            // userAcceleration is in g with gravity taken out; 0.5 g becomes 4.905 m/s^2.
            Vector3 local = Input.gyro.userAcceleration * StandardGravity;
            // Turning a vector by the attitude leaves its length unchanged, so World and Local
            // have the same magnitude at index 3.
            Vector3 world = CurrentAttitude * local;
            // Append drops the oldest samples once the summed durations pass Duration.
            rawSamples.Append(new TimedValue<AxisReading[]>(new AxisReading[]
            {
                new AxisReading { World = world.x, Local = local.x },
                new AxisReading { World = world.y, Local = local.y },
                new AxisReading { World = world.z, Local = local.z },
                new AxisReading { World = world.magnitude, Local = local.magnitude }
            }, a_deltaTime, elapsedTime));

            // rotationRate is in the phone's axes (rad/s); the attitude turns it into the room's
            // axes.
            Vector3 rate = CurrentAttitude * Input.gyro.rotationRate;
            AxisBuffer = new float[] { rate.x, rate.y, rate.z, rate.magnitude };
            Keep(SpeedSamples, AxisBuffer, a_deltaTime);
            // The rate is integrated over the frame in degrees: 1 rad/s for 0.5 s adds about 28.6.
            turnedAngles += rate * (a_deltaTime * Mathf.Rad2Deg);
            Keep(AngleSamples, new float[] { turnedAngles.x, turnedAngles.y, turnedAngles.z }, a_deltaTime);

            // The buckets read how far the phone has turned either way, about the room's vertical
            // (World) and about its own width (Local).
            turnedTotal.World += Mathf.Abs(rate.y) * a_deltaTime * Mathf.Rad2Deg;
            // The unrotated rate is used here, so this is the turn about the phone's own x axis,
            // not the room's.
            turnedTotal.Local += Mathf.Abs(Input.gyro.rotationRate.x) * a_deltaTime * Mathf.Rad2Deg;
            // The room-frame magnitude is offered to the current quarter as a candidate for its
            // peak.
            FillBuckets(new TimedValue<AxisReading>(turnedTotal, a_deltaTime, elapsedTime), world.magnitude);
        }

        private void Keep(LinkedList<TimedValue<float[]>> a_history, float[] a_values, float a_deltaTime)
        {
            // The new entry is stamped with elapsedTime. While SampleDuration is positive, the
            // loop below stops at that entry at the latest.
            a_history.AddLast(new TimedValue<float[]>(a_values, a_deltaTime, elapsedTime));
            // Entries at least SampleDuration old go: with 0.5 s and elapsedTime 2.0, everything
            // stamped 1.5 or earlier is dropped.
            while (a_history.First.Value.Time <= elapsedTime - SampleDuration)
            {
                a_history.RemoveFirst();
            }
        }

        /// <summary>
        /// The buckets are the last four quarters of the window, newest first: the first is the
        /// quarter being filled, with the peak magnitude and the attitude reached in it, and the
        /// fourth the one leaving the window next.
        /// </summary>
        private void FillBuckets(TimedValue<AxisReading> a_turned, float a_magnitude)
        {
            // On the first call all four buckets start and end at the same reading, so every delta
            // starts at 0.
            if (firstBucket.XEnd == null)
            {
                foreach (SwingBucket bucket in Buckets)
                {
                    bucket.XStart = bucket.XEnd = bucket.YStart = bucket.YEnd = a_turned;
                }
            }
            else if (elapsedTime - firstBucket.XStart.Time >= SampleDuration / Buckets.Length)
            {
                // The current quarter has run SampleDuration / 4 (0.125 s for a 0.5 s window). The
                // oldest bucket is reused as the new current one, and the others move one place
                // older.
                SwingBucket reused = fourthBucket;
                fourthBucket = thirdBucket;
                thirdBucket = secondBucket;
                secondBucket = firstBucket;
                firstBucket = reused;
                Buckets = new SwingBucket[] { firstBucket, secondBucket, thirdBucket, fourthBucket };
                // The new quarter starts where the previous one ended, so the deltas of
                // neighbouring quarters leave no gap between them.
                firstBucket.XStart = firstBucket.YStart = secondBucket.XEnd;
                // The peak restarts, so it holds only this quarter's largest magnitude.
                firstBucket.Peak = 0.0f;
            }
            // Every sample moves the current quarter's end, so its delta grows until the next
            // shift.
            firstBucket.XEnd = firstBucket.YEnd = a_turned;
            firstBucket.Peak = Mathf.Max(firstBucket.Peak, a_magnitude);
            firstBucket.Rotation = CurrentAttitude;
        }
    }

    /// <summary>
    /// One quarter of the window: the turn readings at its start and end, the largest room-frame
    /// magnitude seen in it, and the attitude at its latest sample.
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

        /// <summary>
        /// Degrees turned about the room's vertical within the quarter. It is never negative,
        /// because the turn totals only grow.
        /// </summary>
        internal float XDelta
        {
            get
            {
                return XEnd.Values.World - XStart.Values.World;
            }
        }

        /// <summary>
        /// Degrees turned about the phone's own x axis within the quarter, taken from the Local
        /// parts.
        /// </summary>
        internal float YDelta
        {
            get
            {
                return YEnd.Values.Local - YStart.Values.Local;
            }
        }
    }

    /// <summary>
    /// Duration is the frame's length; Time is the elapsed time when the sample was taken.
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
    /// Holds samples by total duration, not by count: Total is the sum of the Durations currently
    /// held.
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
            // Total must go to zero with the list; a stale sum would make Trim drop samples that
            // still fit.
            Total = 0.0f;
            Clear();
        }

        /// <summary>
        /// Returns the nodes trimmed off the front, oldest first; the list is empty while the
        /// window stays within Capacity.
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
            // With Capacity 0.5 and 0.2 s frames, the third append makes 0.6 and drops one sample,
            // leaving 0.4. A single sample longer than Capacity is dropped as well, which leaves
            // the window empty.
            while (Total > Capacity && node != null)
            {
                removed.Add(node);
                RemoveFirst();
                // Subtracting the removed node's own Duration keeps Total the exact sum of what
                // remains.
                Total -= node.Value.Duration;
                node = First;
            }
            return removed;
        }
    }
}
