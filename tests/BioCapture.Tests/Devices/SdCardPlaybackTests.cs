/*
 * Writes a BioRadio recording to disk with StandInSdCard, opens it as a virtual device, plays it
 * back in fixed-size chunks and checks every scaled sample against a formula computed from the
 * same configuration. MixedConfiguration supplies both the settings written and the configuration
 * expected back. Expected and AssertWaveform turn a signal and a sample index into the value that
 * sample must hold. Play collects each signal's output into one list per signal. Gaps are checked
 * per packet by mapping each sample index to the packet it came from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BcDataRelay;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.BioRadio.Signals;
using RaldaRex.Devices.Common;
using Xunit;

namespace BioCapture.Tests.Devices
{
    public class SdCardPlaybackTests
    {
        /// <summary>Bio-potential at 12, 16 and 24 bits, MEMS, an auxiliary and a pulse-ox sensor, 500 Hz.</summary>
        internal static BioRadioConfiguration MixedConfiguration()
        {
            // Each bio-potential channel c gets its own resolution and gain c + 1, so channel 0 is
            // 12-bit at gain 1 and channel 2 is 24-bit at gain 3, exercising three resolution and
            // gain combinations.
            var config = new BioRadioConfiguration { Name = "Mixed", SampleRate = 500 };
            int[] bits = { 12, 16, 24 };
            for (int c = 0; c < 3; c++)
            {
                config.BioPotentialChannels[c].Enabled = true;
                config.BioPotentialChannels[c].BitResolution = bits[c];
                config.BioPotentialChannels[c].Gain = c + 1;
            }
            config.MemsChannel.Enabled = true;
            config.ExternalSensors[0] = new AuxiliaryChannelConfiguration { ChannelIndex = 11, Enabled = true, PresetCode = AuxiliaryTransducerType.BloodPressure };
            config.ExternalSensors[1] = new PulseOxChannelConfiguration { ChannelIndex = 12, Enabled = true };
            return config;
        }

        /// <summary>The stand-in's waveform for a signal, scaled as the device library documents each kind.</summary>
        internal static double Expected(Signal signal, int memsAxis, int rate, long k)
        {
            switch (signal)
            {
                case BioPotentialSignal bio:
                    var c = (BioPotentialChannelConfiguration)bio.Configuration;
                    // Raw counts are divided by 2^(bits-1), e.g. 32768 for the 16-bit channel, and
                    // then by the channel's gain, so a resolution or gain read back wrongly from
                    // the file changes every sample.
                    return StandInWaveform.BioPotential(c.ChannelIndex, c.BitResolution, rate, k) / Math.Pow(2, c.BitResolution - 1) * 4.5 / c.Gain;
                case AccelerometerSignal _:
                    return StandInWaveform.Mems(memsAxis, k) / 32768.0 * 8.0;
                case GyroscopeSignal _:
                    return StandInWaveform.Mems(memsAxis, k) / 32768.0 * 2000.0;
                case AuxiliarySignal _:
                    return 64.64 * StandInWaveform.Auxiliary(k) / (65535.0 / 5.0) - 32.32;
                case HeartRateSignal _:
                    return StandInWaveform.PulseOxHeartRate(k);
                case SpO2Signal _:
                    return StandInWaveform.PulseOxSpO2(k);
                case PpgSignal _:
                    return StandInWaveform.PulseOxInfrared(k) * 32.0 / 13107;
            }
            // A signal kind not listed above fails the test here instead of being compared against
            // some default.
            throw new ArgumentException(signal.GetType().Name);
        }

        internal static void AssertWaveform(BioRadioDevice device, Dictionary<Signal, List<double>> samples, int rate, Func<long, bool> isGap = null)
        {
            foreach (var group in device.SignalGroups)
            {
                // A signal's position within its group is passed as the MEMS axis; Expected
                // ignores it for every other kind.
                int axis = 0;
                foreach (Signal signal in group)
                {
                    var values = samples[signal];
                    // A packet carries rate / 125 bio-potential samples (4 at 500 Hz) and 2 of
                    // every other kind, so sample k belongs to packet k / perPacket: bio sample
                    // 161 and auxiliary sample 80 both fall in packet 40.
                    int perPacket = signal is BioPotentialSignal ? rate / 125 : 2;
                    for (int k = 0; k < values.Count; k++)
                    {
                        // Samples from a gap packet must be NaN padding; all others must match
                        // Expected to within 1e-9.
                        if (isGap != null && isGap(k / perPacket))
                            Assert.True(double.IsNaN(values[k]), signal.Name + " sample " + k + " is not padding");
                        else
                            Assert.True(Math.Abs(values[k] - Expected(signal, axis, rate, k)) < 1e-9, signal.Name + " sample " + k + ": " + values[k] + " vs " + Expected(signal, axis, rate, k));
                    }
                    axis++;
                }
            }
        }

        internal static Dictionary<Signal, List<double>> Play(VirtualDeviceAdapter adapter)
        {
            // One list per signal across all groups, keyed by the signal object, so the lists line
            // up with what AssertWaveform walks.
            var samples = adapter.BaseDevice.SignalGroups.SelectMany(g => g).ToDictionary(s => s, s => new List<double>());
            // Chunks are 10 KiB; the 10000-chunk cap ends the loop even if the end of file is
            // never reported.
            for (int chunk = 0; !adapter.EndOfFileReached && chunk < 10000; chunk++)
            {
                adapter.FeedNextChunk(10 * 1024);
                // Every signal is read after every chunk so the samples decoded from that chunk
                // are appended in order.
                foreach (var pair in samples)
                    pair.Value.AddRange(pair.Key.GetScaledValueArray());
            }
            return samples;
        }

        static VirtualDeviceAdapter Open(string file, double seconds, double[] markers, long[] leftOut = null, long[] repeated = null)
        {
            // A fixed start time is written so the first test can compare it with
            // RecordingStartTime; leftOut and repeated name packet numbers to omit or write twice.
            StandInSdCard.Write(file, MixedConfiguration(), new DateTime(2021, 3, 4, 5, 6, 7), seconds, markers, leftOut, repeated);
            return new BioRadioDeviceManager().CreateVirtualDevice(file);
        }

        [Fact]
        public void RecordingPlaysBackItsConfigurationEveryWaveformAndMarker()
        {
            string file = Path.GetTempFileName();
            try
            {
                var adapter = Open(file, 2, new[] { 1.0 });
                var device = (BioRadioDevice)adapter.BaseDevice;
                var presses = new List<TimeSpan>();
                device.EventMarkerButtonPushed += (s, e) => presses.Add(e.PressedTime);
                var samples = Play(adapter);

                var read = device.GetConfiguration();
                Assert.Equal(MixedConfiguration(), read);
                Assert.IsType<AuxiliaryChannelConfiguration>(read.ExternalSensors[0]);
                Assert.IsType<PulseOxChannelConfiguration>(read.ExternalSensors[1]);
                Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), adapter.RecordingStartTime);
                // Counts follow MixedConfiguration: the three enabled bio-potential channels, six
                // MEMS signals, the pulse-ox sensor's three and the auxiliary sensor's one.
                Assert.Equal(new[] { 3, 6, 3, 1 }, new[] { device.BioPotentialSignals, device.MemsSignals, device.PulseOxSignals, device.AuxiliarySignals }.Select(g => g.Count()));
                // Two seconds at 500 Hz give 1000 bio-potential samples; the other kinds, at 2 per
                // packet against 4, give 500.
                foreach (var pair in samples)
                    Assert.Equal(pair.Key is BioPotentialSignal ? 1000 : 500, pair.Value.Count);
                AssertWaveform(device, samples, 500);
                Assert.Single(presses);
                // The marker was written at 1.0 s; the press may be reported up to 16 ms later but
                // not earlier.
                Assert.InRange(presses[0].TotalSeconds, 1.0, 1.016);
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary recording is removed either
                // way.
                File.Delete(file);
            }
        }

        /// <summary>
        /// The first case omits packets 40 to 42, each counted as dropped; the second writes packet
        /// 40 twice, which counts as nothing dropped.
        /// </summary>
        [Theory]
        [InlineData(new long[] { 40, 41, 42 }, new long[0], 3)]
        [InlineData(new long[0], new long[] { 40 }, 0)]
        public void LeftOutPacketsArePaddedWithNaNAndARepeatedOneIsSkipped(long[] leftOut, long[] repeated, int dropped)
        {
            string file = Path.GetTempFileName();
            try
            {
                var adapter = Open(file, 1, new double[0], leftOut, repeated);
                var device = (BioRadioDevice)adapter.BaseDevice;
                var samples = Play(adapter);

                Assert.Equal((ulong)dropped, device.DroppedPacketCount);
                // One second still yields a full recording's counts: omitted packets are replaced
                // by NaN padding and the repeated packet adds no extra samples.
                foreach (var pair in samples)
                    Assert.Equal(pair.Key is BioPotentialSignal ? 500 : 250, pair.Value.Count);
                // Only packets in leftOut are gaps, so with a repeated packet every sample must
                // still follow the formula and a duplicate cannot shift later samples.
                AssertWaveform(device, samples, 500, packet => leftOut.Contains(packet));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
