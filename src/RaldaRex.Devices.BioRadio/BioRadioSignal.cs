using System;
using RaldaRex.Devices.BioRadio.Signals;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio
{
    /// <summary>
    /// These XmlInclude entries let XmlSerializer write and read the listed subclasses through a
    /// BioRadioSignal-typed member. A new signal subclass needs its own entry here.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(AuxiliarySignal))]
    [System.Xml.Serialization.XmlInclude(typeof(GsrSignal))]
    [System.Xml.Serialization.XmlInclude(typeof(AccelerometerSignal))]
    [System.Xml.Serialization.XmlInclude(typeof(GyroscopeSignal))]
    [System.Xml.Serialization.XmlInclude(typeof(HeartRateSignal))]
    [System.Xml.Serialization.XmlInclude(typeof(PpgSignal))]
    [System.Xml.Serialization.XmlInclude(typeof(SpO2Signal))]
    [System.Xml.Serialization.XmlInclude(typeof(BioPotentialSignal))]
    public class BioRadioSignal : Common.Signal
    {
        /// <summary>
        /// This is the raw sample value that marks a missing sample. ScalingDelegate turns it into
        /// NaN instead of scaling it.
        /// </summary>
        public const long RawPadValue = Int64.MaxValue;
        public const int ScaledPadValue = 9999999;
        private const int DefaultSignalBufferSize = 1048576; //has to be between 2^15 and 2^22, or else will not be able to fit into one full frame.

        //sample rates for auxiliary external pod sensors
        internal const int PulseOxSignalSampleRate = 250;
        // Auxiliary signal sample rate is dependent on the Bioradio's configuration

        public RaldaRex.Devices.BioRadio.Configuration.ChannelConfiguration Configuration
        {
            get;
            set;
        }

        protected internal override ScaleFunction ScalingDelegate
        {
            get
            {
                //if the value returned is a RawPadValue, then pad in a ScaledPadValue/null.
                return (x) => (x == RawPadValue) ? Double.NaN : base.ScalingDelegate(x);
            }
            set
            {
                base.ScalingDelegate = value;
            }
        }

        internal BioRadioSignal() { }

        internal BioRadioSignal(Common.SignalGroup owner, String name,
            int? bufferSize, ScaleFunction scaleDelegate, Double scaledMaxValue, Double scaledMinValue, Double rawMinValue,
            Double rawMaxValue, Int32 sampleRate, ChannelConfiguration channelConfig)
            : base(owner, name, bufferSize, scaleDelegate, scaledMaxValue, scaledMinValue, rawMinValue, rawMaxValue, sampleRate)
        {
            this.Configuration = channelConfig;
            // Only biopotential channels get "V" here, because their readings are scaled to volts.
            // Other channel types leave Units as the base set it.
            if (this.Configuration is BioPotentialChannelConfiguration)
            {
                this.Units = "V"; // Volts
            }
        }
    }
}
