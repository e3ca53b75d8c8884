// Stand-in for the data relay and the BioRadio behind it: the known signals the stand-in device
// carries, so tests can compare what the device library unpacks against them.
using System;

namespace BcDataRelay
{
    /// <summary>
    /// The raw values (device counts) the stand-in BioRadio sends. Sample k counts from the first
    /// packet of a stream (a recording file, or each start of streaming): bio-potential channels
    /// have SampleRate samples a second, every other signal 250 (one per sub-frame, two per packet).
    /// </summary>
    public static class StandInWaveform
    {
        /// <summary>
        /// Bio-potential channel n (1..8) at b bits: a sine of 2*n Hz at half of full scale,
        /// round(0.5 * (2^(b-1) - 1) * sin(2 pi * 2n * k / sampleRate)).
        /// </summary>
        public static long BioPotential(int channelIndex, int bitResolution, int sampleRate, long k)
        {
            double amplitude = 0.5 * (Math.Pow(2, bitResolution - 1) - 1);
            return (long)Math.Round(amplitude * Math.Sin(2 * Math.PI * 2 * channelIndex * k / sampleRate));
        }

        /// <summary>
        /// MEMS axis a (0..2 accelerometer X, Y, Z, 3..5 gyroscope X, Y, Z), signed 16-bit counts:
        /// round(8000 * sin(2 pi * (a + 1) * k / 250)).
        /// </summary>
        public static long Mems(int axis, long k)
        {
            return (long)Math.Round(8000 * Math.Sin(2 * Math.PI * (axis + 1) * k / 250.0));
        }

        /// <summary>Every auxiliary channel, unsigned 16-bit counts: 32768 + round(16000 * sin(2 pi * k / 250)).</summary>
        public static long Auxiliary(long k)
        {
            return 32768 + (long)Math.Round(16000 * Math.Sin(2 * Math.PI * k / 250.0));
        }

        /// <summary>Pulse-ox infrared (PPG) counts, unsigned 16 bits: 30000 + round(20000 * sin(2 pi * 1.2 * k / 250)).</summary>
        public static long PulseOxInfrared(long k)
        {
            return 30000 + (long)Math.Round(20000 * Math.Sin(2 * Math.PI * 1.2 * k / 250.0));
        }

        /// <summary>Pulse-ox heart rate (9 bits, beats per minute): 40 + k mod 260.</summary>
        public static long PulseOxHeartRate(long k)
        {
            return 40 + k % 260;
        }

        /// <summary>Pulse-ox SpO2 (7 bits, percent): 80 + k mod 21.</summary>
        public static long PulseOxSpO2(long k)
        {
            return 80 + k % 21;
        }
    }
}
