/*
 * Defines three pulse-oximeter signals: oxygen saturation, heart rate and the PPG waveform. Each
 * is built from one PulseOxChannelConfiguration and uses PulseOxSignalSampleRate. Each names
 * itself with a fixed prefix plus the channel name, hands its conversion and fixed limits to the
 * BioRadioSignal base, then sets Units.
 */
using RaldaRex.Devices.Common;
using RaldaRex.Devices.BioRadio.Configuration;

namespace RaldaRex.Devices.BioRadio.Signals
{
    public class SpO2Signal : BioRadioSignal
    {
        private SpO2Signal()
        { }

        internal static string GetChannelName(PulseOxChannelConfiguration channel)
        {
            // An empty channel name falls back to the external sensor pod id, so an unnamed
            // channel reads "SpO2 " followed by that id.
            return "SpO2 " + (channel.Name == string.Empty ? channel.GetExternalSensorPodId().ToString() : channel.Name);
        }

        static double ConvertToPercentage(long x)
        {
            // The raw count is returned unchanged as the percentage.
            return x;
        }

        internal SpO2Signal(SignalGroup owner, int? bufferSize,
            PulseOxChannelConfiguration channelConfig) :
            base(owner, GetChannelName(channelConfig), bufferSize,
                ConvertToPercentage, 100.0, 0, 0, 127, PulseOxSignalSampleRate, channelConfig)
        {
            Units = "%";
        }
    }
    public class HeartRateSignal : BioRadioSignal
    {
        internal byte pulseRateMSB
        {
            get; set;
        }
        private HeartRateSignal()
        { }

        internal static string GetChannelName(PulseOxChannelConfiguration channel)
        {
            return "Heart Rate " + (channel.Name == string.Empty ? channel.GetExternalSensorPodId().ToString() : channel.Name);
        }

        static double ConvertToHeartRate(long x)
        {
            // The raw count is used as beats per minute without scaling, within the 0 to 511 range
            // passed below.
            return x;
        }

        internal HeartRateSignal(SignalGroup owner, int? bufferSize,
            PulseOxChannelConfiguration channelConfig) :
            base(owner, GetChannelName(channelConfig), bufferSize,
                ConvertToHeartRate, 511.0, 0, 0, 511, PulseOxSignalSampleRate, channelConfig)
        {
            Units = "BPM";
        }
    }

    public class PpgSignal : BioRadioSignal
    {

        private PpgSignal()
        { }

        internal static string GetChannelName(PulseOxChannelConfiguration channel)
        {
            return "PPG " + (channel.Name == string.Empty ? channel.GetExternalSensorPodId().ToString() : channel.Name);
        }
        internal PpgSignal(SignalGroup owner, int? bufferSize, 
            PulseOxChannelConfiguration channelConfig) : 
            base(owner, GetChannelName(channelConfig), bufferSize,
                x => x*32.0/13107, 160.0, 0, 0, 65535, PulseOxSignalSampleRate, channelConfig)
        {
            Units = string.Empty;
        }
    }
}
