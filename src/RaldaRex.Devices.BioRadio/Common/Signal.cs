using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;

namespace RaldaRex.Devices.Common
{
    /// <summary>Turns a raw sample into a value in the signal's units.</summary>
    public delegate double ScaleFunction(long rawValue);

    /// <summary>A named group of signals; a signal adds itself to its group when it is built.</summary>
    public class SignalGroup : Collection<Signal>
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Raw samples of a signal waiting to be drained. Filled on the link's thread and drained by
    /// GetScaledValueArray; both lock the signal that owns it.
    /// </summary>
    public class RawSampleBuffer
    {
        private readonly List<long> values = new List<long>();

        internal RawSampleBuffer(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; private set; }

        /// <summary>Throws InternalBufferOverflowException when the buffer already holds Capacity samples.</summary>
        internal void Add(long value)
        {
            if (values.Count >= Capacity)
                throw new InternalBufferOverflowException("The signal buffer is full (" + Capacity + " samples).");
            values.Add(value);
        }

        /// <summary>Drops every buffered sample.</summary>
        public void Flush()
        {
            values.Clear();
        }

        internal long[] Drain()
        {
            long[] drained = values.ToArray();
            values.Clear();
            return drained;
        }
    }

    /// <summary>
    /// One sampled signal of a device. Samples are buffered raw and scaled when drained.
    /// </summary>
    public class Signal
    {
        /// <summary>Buffer size, in samples, when the device names none.</summary>
        public const int DefaultBufferSize = 1048576;

        private ScaleFunction scalingDelegate;
        private RawSampleBuffer rawDataStream = new RawSampleBuffer(DefaultBufferSize);

        protected Signal()
        {
            Enabled = true;
        }

        protected Signal(SignalGroup owner, string name, int? bufferSize, ScaleFunction scaleDelegate,
            double scaledMaxValue, double scaledMinValue, double rawMinValue, double rawMaxValue, int sampleRate)
            : this()
        {
            Name = name;
            scalingDelegate = scaleDelegate;
            MaxValue = scaledMaxValue;
            MinValue = scaledMinValue;
            RawMinValue = rawMinValue;
            RawMaxValue = rawMaxValue;
            SamplesPerSecond = sampleRate;
            rawDataStream = new RawSampleBuffer(bufferSize ?? DefaultBufferSize);
            Owner = owner;
            if (owner != null)
                owner.Add(this);
        }

        public string Name { get; set; }

        public string Units { get; set; }

        /// <summary>Largest value, in scaled units.</summary>
        public double MaxValue { get; set; }

        /// <summary>Smallest value, in scaled units.</summary>
        public double MinValue { get; set; }

        public double RawMinValue { get; set; }

        public double RawMaxValue { get; set; }

        public int SamplesPerSecond { get; set; }

        public bool Enabled { get; set; }

        public TimeSpan SampleInterval
        {
            get { return TimeSpan.FromTicks(TimeSpan.TicksPerSecond / SamplesPerSecond); }
        }

        [XmlIgnore]
        public SignalGroup Owner { get; private set; }

        [XmlIgnore]
        public RawSampleBuffer RawDataStream
        {
            get { return rawDataStream; }
        }

        protected internal virtual ScaleFunction ScalingDelegate
        {
            get { return scalingDelegate; }
            set { scalingDelegate = value; }
        }

        /// <summary>
        /// Buffers one raw sample (ticks: the device's packet count when it was taken). Throws
        /// InternalBufferOverflowException when the buffer is full.
        /// </summary>
        public void AddSample(uint ticks, long value)
        {
            lock (this)
            {
                rawDataStream.Add(value);
            }
        }

        /// <summary>The samples added since the last call, scaled.</summary>
        public double[] GetScaledValueArray()
        {
            long[] raw;
            lock (this)
            {
                raw = rawDataStream.Drain();
            }
            ScaleFunction scale = ScalingDelegate;
            double[] scaled = new double[raw.Length];
            for (int i = 0; i < raw.Length; i++)
                scaled[i] = scale(raw[i]);
            return scaled;
        }

        /// <summary>Drops the buffered samples.</summary>
        public virtual void Reset()
        {
            lock (this)
            {
                rawDataStream.Flush();
            }
        }
    }
}
