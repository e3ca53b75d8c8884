/*
 * Builds the signal for one biopotential channel from its configuration. Gain and bit resolution
 * set the scaling from signed raw counts to volts, the scaled range and the raw limits passed to
 * the base signal. A blank name falls back to the channel index.
 */
using System;
using System.Linq;
using RaldaRex.Devices.BioRadio.Signals;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio
{
    public class BioPotentialSignal : BioRadioSignal
    {
        internal BioPotentialSignal() : base() { }

        internal BioPotentialSignal(SignalGroup owner, int? bufferSize, int sampleRate,
            BioPotentialChannelConfiguration channelConfig) :
            base(owner, GetChannelName(channelConfig), bufferSize,
                x => ScaleBioReading(x, channelConfig.Gain, channelConfig.BitResolution),
                GetMaxBioPotentialRange(channelConfig.Gain).Item1, GetMaxBioPotentialRange(channelConfig.Gain).Item2,
                GetSensorRawMinValue(channelConfig.BitResolution), GetSensorRawMaxValue(channelConfig.BitResolution),
                sampleRate, channelConfig)
        {
        }

        /// <summary>
        /// Item1 is the upper bound and Item2 the lower, matching the base constructor's
        /// max-then-min order; gain 1 gives 4.5, clamped to 2.0 and -2.0, while gain 6 gives 0.75
        /// and -0.75.
        /// </summary>
        private static Tuple<double, double> GetMaxBioPotentialRange(int gain)
        {
            double maxRange = Math.Min(2.0, 4.5 / gain);
            double minRange = Math.Max(-2.0, -4.5 / gain);
            return Tuple.Create(maxRange, minRange);
        }

        private static int GetSensorRawMaxValue(int bitResolution)
        {
            // Signed two's-complement limits, so 12 bits give 2047 here and -2048 below.
            return ((int)Math.Pow(2, bitResolution - 1) - 1);
        }

        private static int GetSensorRawMinValue(int bitResolution)
        {
            return (-1 * (int)Math.Pow(2, bitResolution - 1));
        }

        /// <summary>
        /// For example, raw 512 at 12 bits and gain 2 gives 512 / 2048 × 2.25 = 0.5625 V.
        /// </summary>
        internal static double ScaleBioReading(long unscaledValue, int gain, int bitResolution)
        {
            // The binary number format used is signed 2's complement, 
            // therefore performing division by the maximum possible value
            return (unscaledValue / (Math.Pow(2, (bitResolution - 1)))) * (4.5 / gain);
        }

        internal static string GetChannelName(BioPotentialChannelConfiguration channel)
        {
            if (channel.Name != string.Empty)
            {
                return channel.Name;
            }
            else
            {
                return "Channel " + channel.ChannelIndex;
            }
        }
    }
}
