/*
 * Defines the accelerometer signal for one MEMS axis. It converts signed 16-bit raw counts to g
 * and names the channel by axis index.
 */
using RaldaRex.Devices.Common;
using RaldaRex.Devices.BioRadio.Configuration;

namespace RaldaRex.Devices.BioRadio.Signals
{
    public class AccelerometerSignal : BioRadioSignal
    {
        private AccelerometerSignal()
        { }

        static double ConvertRawCountsToGs(long x)
        {
            // Maps the signed 16-bit range onto ±8 g. For example, 16384 counts gives 16384 /
            // 32768 × 8 = 4.0 g, and -32768 gives -8.0 g.
            return x / 32768.0 * 8.0;
        }
        internal static string GetChannelName(int accelIndex)
        {
            // Any index other than 0, 1 or 2 yields an empty name.
            return accelIndex switch
            {
                0 => "Accel X",
                1 => "Accel Y",
                2 => "Accel Z",
                _ => "",
            };
        }
        internal AccelerometerSignal(SignalGroup owner, int? bufferSize, int sampleRate, int indexMems, MemsChannelConfiguration channelConfig)
            : base(owner, GetChannelName(indexMems), bufferSize,
                ConvertRawCountsToGs, 8.0, -8.0, -32768,
                 32767, 250, channelConfig)
        {
            Units = "g";
        }
    }

}
