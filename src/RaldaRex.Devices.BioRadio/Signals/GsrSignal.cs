/*
 * Scales GSR counts from a bio-potential channel by taking their reciprocal, shown in µS over a
 * 0–24000 range.
 */
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio.Signals
{
    /// <summary>
    /// Represents a single channel of GSR data.
    /// </summary>
    public class GsrSignal : BioPotentialSignal
    {

        /// <summary>
        /// Constructs a new instance of GsrSignal
        /// </summary>
        private GsrSignal() { }

        #region Helper Functions

        private static double ScaleBioReading(long unscaledValue)
        {
            // A zero count would divide by zero, so it returns double.MaxValue. Otherwise the
            // result is 1000000 / x, so 50000 gives 20 and 1000 gives 1000.
            double ret = double.MaxValue;
            if (unscaledValue != 0)
            {
                ret = 1000000.0 / (double)unscaledValue;
            }
            return ret;
        }
        #endregion

        #region Internal Construction

        internal GsrSignal(SignalGroup owner, int? bufferSize, int sampleRate, BioPotentialChannelConfiguration channelConfig)
            : base(owner,
            bufferSize,
            sampleRate,
            channelConfig)
        {
            this.Units = "µS";
            this.ScalingDelegate = new ScaleFunction(ScaleBioReading);
            this.MinValue = 0;
            this.MaxValue = 24000;
        }
        #endregion
    }
}
