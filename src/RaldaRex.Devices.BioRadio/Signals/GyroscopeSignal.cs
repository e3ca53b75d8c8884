/*
 * Scales signed 16-bit gyroscope counts from the MEMS channel into degrees per second, one signal
 * per axis, named by index 0–2.
 */
using System;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio.Signals
{
    /// <summary>
    /// Represents a single channel of gyroscope data.
    /// </summary>
    public class GyroscopeSignal : BioRadioSignal
    {

        /// <summary>
        /// Constructs a new instance of GyroscopeSignal
        /// </summary>
        private GyroscopeSignal() { }

        #region Helper Functions

        private static double ConvertRawCountToDegreesPerSecond(long x)
        {
            // 16384 gives 1000 °/s, and −32768 gives −2000 °/s.
            double ret = (x) / Math.Pow(2, 15) * 2000.0; // °/s (1 LSB = (2000/(2^15)) °/s
            return ret;
        }
        #endregion

        #region Internal Construction
        internal static string GetChannelName(int gyroIndex)
        {
            switch (gyroIndex)
            {
                case 0:
                    return "Gyro X";
                case 1:
                    return "Gyro Y";
                case 2:
                    return "Gyro Z";
                default:
                    // An index outside 0–2 yields an empty name rather than an error.
                    return "";
            }
        }

        internal GyroscopeSignal(SignalGroup owner, int? bufferSize, int sampleRate, int gyroIndex, MemsChannelConfiguration channelConfig)
            : base(owner,
            GetChannelName(gyroIndex),
            bufferSize,
            new ScaleFunction(ConvertRawCountToDegreesPerSecond),
            2000.0,
            -2000.0,
            -32768,
            32767.0,
            250,
            channelConfig)
        {
            this.Units = "°/s";
        }
        #endregion
    }
}
