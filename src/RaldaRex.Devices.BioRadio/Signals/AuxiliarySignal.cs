/*
 * Turns raw 16-bit auxiliary channel counts into physical values. Counts are first scaled to volts
 * over 0–5 V. The channel's preset code then picks a transducer formula, display range and units,
 * and channels with other presets stay in volts. The temperature preset converts a thermistor
 * voltage to degrees Fahrenheit.
 */
using System;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio.Signals
{
    /// <summary>
    /// Represents a single channel of auxiliary data.
    /// </summary>
    public class AuxiliarySignal : BioRadioSignal
    {

        private AuxiliarySignal() { }

        /// <summary>
        /// The name is the preset's description followed by the channel name, or by the external
        /// sensor pod id when the name is empty.
        /// </summary>
        internal static string GetChannelName(AuxiliaryChannelConfiguration channel)
        {
            string presetString = channel.PresetCode.GetDescription();
            return presetString + " " + (channel.Name == string.Empty ? channel.GetExternalSensorPodId().ToString()  : channel.Name);
        }

        #region Helper Functions

        private static double ConvertRawCountsToVolts(long x)
        {
            // Maps 0–65535 counts onto 0–5 V: 65535 gives 5.0 V and 32768 about 2.5 V.
            return x / (65535.0 / 5.0);
        }
        #endregion

        #region Internal Construction


        internal AuxiliarySignal(SignalGroup owner, int? bufferSize, AuxiliaryChannelConfiguration channelConfig)
            : base(owner,
            GetChannelName(channelConfig),
            bufferSize,
            new ScaleFunction(ConvertRawCountsToVolts),
            5,
            0,
            0,
            65535,
            250,
            channelConfig)
        {
            this.Units = "V";
            // Any preset not listed keeps the volts scaling and the limits passed to the base
            // constructor.
            switch (channelConfig.PresetCode)
            {
                case AuxiliaryTransducerType.BloodPressure:
                    // At 2.5 V this gives 64.64 × 2.5 − 32.32 = 129.28 mm Hg.
                    this.ScalingDelegate = ((long x) => { return (64.64 * ConvertRawCountsToVolts(x) - 32.32); });
                    this.MinValue = 0;
                    this.MaxValue = 250;
                    this.Units = "mm Hg";
                    break;
                case AuxiliaryTransducerType.FlowRate:
                    // Mid-scale 2.5 V comes out almost exactly 0 L/s, and 1 V gives about −10.78
                    // L/s.
                    this.ScalingDelegate = ((long x) => { return (7.1869 * ConvertRawCountsToVolts(x) - 17.9672); });
                    this.MinValue = -10;
                    this.MaxValue = 10;
                    this.Units = "L/s";
                    break;
                case AuxiliaryTransducerType.ForcePlate:
                    // 1 V reads 0 N and 1.8 V reads 200 N, the top of the range.
                    this.ScalingDelegate = ((long x) => { return (250 * ConvertRawCountsToVolts(x) - 250); });
                    this.MinValue = 0;
                    this.MaxValue = 200;
                    this.Units = "N";
                    break;
                case AuxiliaryTransducerType.GripStrength:
                    this.MinValue = 0;
                    this.MaxValue = 500;
                    this.ScalingDelegate = ((long x) => { return (175.416 * ConvertRawCountsToVolts(x) - 19.295); });
                    this.Units = "N";
                    break;
                case AuxiliaryTransducerType.Temperature:
                    this.Units = "°F";
                    this.MinValue = 0;
                    this.MaxValue = 212;
                    this.ScalingDelegate = ConvertRawCountsToDegreesF;
                    break;
            }
        }

        private static double ConvertRawCountsToDegreesF(long x)
        {
            double Vout = ConvertRawCountsToVolts(x);
            if (Vout == 0) { return -100; } //NotConnected

            // Convert volts to °C.
            double R = Vout * 15 / (5.15 - Vout);
            // After the resistance step, a Steinhart–Hart style fit 1/(A + B·ln + C·ln³) gives
            // kelvin. At 2.5 V, R ≈ 14.15 and ln(1000·R) ≈ 9.557, so T ≈ 306.4 K ≈ 33.2 °C, which
            // is returned as about 91.8 °F.
            double slog = Math.Log(1000 * R);
            double T1 = 1 / (0.00102119 + (0.000222468 * slog) + (1.33342E-07 * Math.Pow(slog, 3)));
            double degC = T1 - 273.15;

            // Convert to °F
            double degF = 1.8 * degC + 32.0;

            return degF;
        }

        #endregion
    }
}
