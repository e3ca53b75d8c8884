/*
 * Exercises the recording layer on a single bio-potential signal at 250 Hz. SignalRecorder writes
 * values into a .bcrx zip archive in 120 s fragments, and SignalRecording.LoadAsync reads them
 * back as raw values, as scaled and filtered values, or as streams. Edits to the loaded session's
 * signal definitions are refiltered and saved back into the archive. The device is a
 * BioRadioDevice over a RingBufferTransport, so no hardware and no relay are involved. The last
 * test runs BioRadioRecordingImporter on a StandInSdCard file and compares the signals, timing,
 * packet counts and marker with StandInWaveform.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BcDataRelay;
using BioCapture.Recording;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using RaldaRex.SignalProcessing.Filtering;
using Xunit;

namespace BioCapture.Tests.Core
{
    public class RecordingTests
    {
        /// <summary>
        /// Used both as the device's sample rate and as the filters' sampling rate; one 120 s
        /// fragment is 30000 samples.
        /// </summary>
        const int Rate = 250;

        static string TempPath(string extension)
        {
            // A fresh name for every call, so tests never share a file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>A virtual-mode device whose one signal is bio-potential channel 1 at 250 Hz, and a session for it.</summary>
        static BioCaptureSession OneSignalSession(out BioRadioDevice device)
        {
            var config = new BioRadioConfiguration { Name = "Core", SampleRate = Rate };
            config.BioPotentialChannels[0].Enabled = true;
            // Only bio-potential channel 0 is enabled, so BioPotentialSignals[0] is the device's
            // single signal.
            device = new BioRadioDevice(new HardwareLinkHandler(new RingBufferTransport()), "Core", config);
            var session = BioCaptureSession.Create();
            session.DeviceConfig = config;
            // Record and the tests read the signal back from index 0 of this list.
            session.CustomSignalDefinitions.Add(new CustomSignalDefinition((BioRadioSignal)device.BioPotentialSignals[0]));
            return session;
        }

        static Task<SignalRecording<BioRadioSignal>> Load(string path)
        {
            return SignalRecording<BioRadioSignal>.LoadAsync(path, CancellationToken.None);
        }

        static string Record(BioCaptureSession session, IDaqDevice device, double[] values, Action<SignalRecorder<BioRadioSignal>> beforeClose = null)
        {
            string path = TempPath(".bcrx");
            var signal = session.CustomSignalDefinitions[0].Signal;
            using (var recorder = new SignalRecorder<BioRadioSignal>(device, session, path, "test", new DateTime(2022, 1, 2, 3, 4, 5)))
            {
                // Values are fed 1000 at a time; for 130 s that is 32500 values in 33 calls, the
                // last with 500, and the call covering index 30000 crosses the first fragment
                // boundary.
                for (int i = 0; i < values.Length; i += 1000)
                    recorder.AddData(signal, values.Skip(i).Take(1000).ToArray());
                // Runs after the data but before StopAndClose, so events and packet counts end up
                // in the archive.
                beforeClose?.Invoke(recorder);
                recorder.StopAndClose();
            }
            return path;
        }

        static double[] TwoTones(int count)
        {
            // A 2 Hz tone of amplitude 1 plus a 60 Hz tone of amplitude 0.5; 60 Hz is below the
            // 125 Hz Nyquist limit at 250 Hz.
            return Enumerable.Range(0, count).Select(n => Math.Sin(2 * Math.PI * 2 * n / Rate) + 0.5 * Math.Sin(2 * Math.PI * 60 * n / Rate)).ToArray();
        }

        /// <summary>What the recording's filtered stream must hold: the float-stored values scaled, then filtered once from a fresh state.</summary>
        static double[] Expected(double[] stored, CustomSignalDefinition def)
        {
            // A new filter each call, so no state carries over from an earlier run.
            return def.FilterInfo.GetNewFilter().FilterData(stored.Select(def.GetScaledValue).ToArray());
        }

        static void AssertClose(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
                Assert.True(Math.Abs(expected[i] - actual[i]) < 1e-3, "sample " + i + ": " + actual[i] + " vs " + expected[i]);
        }

        [Theory]
        [InlineData(130)]
        [InlineData(240)] // ends on a fragment boundary, so the last fragment is empty
        public async Task RecorderRollsFragmentsOverAndReadsBackInOrderWithEventsAndPacketCounts(int seconds)
        {
            var session = OneSignalSession(out var device);
            int total = Rate * seconds;
            // Each value equals its index, so a lost, doubled or reordered sample shows.
            var values = Enumerable.Range(0, total).Select(n => (double)n).ToArray();
            string path = Record(session, device, values, recorder =>
            {
                recorder.AddEvent(3, TimeSpan.FromSeconds(125));
                recorder.TotalPacketCount = 16250;
                recorder.MissedPacketCount = 2;
            });
            try
            {
                using (var recording = await Load(path))
                {
                    var signal = recording.SessionInfo.CustomSignalDefinitions[0].Signal;
                    // The length must hold for 240 s too, where the last fragment is empty.
                    Assert.Equal(TimeSpan.FromSeconds(seconds), recording.RecordingLength);
                    // Asks for 100 more values than exist; read must report exactly how many came
                    // back.
                    Assert.Equal(values, recording.ReadValues(signal, new DateTime(0), total + 100, out int read, 1).Take(read));
                    Assert.Equal(total, read);
                    // From 119 s, two seconds cover indexes 29750 to 30249, across the boundary at
                    // 30000.
                    Assert.Equal(values.Skip(Rate * 119).Take(Rate * 2), recording.ReadValues(signal, new DateTime(TimeSpan.FromSeconds(119).Ticks), Rate * 2, out read, 1));
                    using (var reader = recording.GetSignalRawDataReader(signal))
                        Assert.Equal(values, Enumerable.Range(0, total).Select(n => (double)reader.ReadSingle()));
                    // Byte by byte, the raw stream gives every byte up to its end, then 0.
                    using (var raw = recording.GetSignalRawDataReader(signal).BaseStream)
                    {
                        long bytes = 0;
                        while (raw.Read(new byte[1], 0, 1) == 1)
                            bytes++;
                        // Four bytes per sample, e.g. 32500 samples give 130000 bytes.
                        Assert.Equal(total * 4L, bytes);
                    }
                    var recorded = Assert.Single(recording.EventList);
                    Assert.Equal(3, recorded.EventIndex);
                    Assert.Equal(TimeSpan.FromSeconds(125), recorded.RecordedTime);
                    Assert.Equal(16250, recording.TotalPacketsCount);
                    Assert.Equal(2, recording.MissingPackets);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AfterAFailedAutosaveTheNextFragmentSavesWhatIsPending()
        {
            var session = OneSignalSession(out var device);
            var signal = session.CustomSignalDefinitions[0].Signal;
            var fragment = new double[Rate * 120];
            string path = TempPath(".bcrx");
            try
            {
                using (var recorder = new SignalRecorder<BioRadioSignal>(device, session, path, "test", new DateTime(2022, 1, 2, 3, 4, 5)))
                {
                    // Two whole fragments queue an autosave on the pool while the archive is away.
                    File.Move(path, path + ".away");
                    recorder.AddData(signal, fragment);
                    recorder.AddData(signal, fragment);
                    // Gives the queued autosave time to run and fail while the archive is missing.
                    Thread.Sleep(500);
                    File.Move(path + ".away", path);
                    // The third fragment saves again with the archive back; the two pending
                    // fragments must be written too.
                    recorder.AddData(signal, fragment);
                    Thread.Sleep(500);

                    using (var archive = Ionic.Zip.ZipFile.Read(path))
                        Assert.Equal(new[] { "0_0.rec", "0_1.rec", "0_2.rec" }, archive.EntryFileNames.Where(n => n.EndsWith(".rec")).OrderBy(n => n));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task FilteredValuesFollowTheLowpassAndThenTheUpdatedFilter()
        {
            var session = OneSignalSession(out var device);
            var def = session.CustomSignalDefinitions[0];
            // A gain and offset make the scaled values differ from the stored ones.
            def.Gain = 2;
            def.Offset = 0.1;
            // A 4th-order lowpass at 10 Hz passes the 2 Hz tone and removes the 60 Hz one.
            def.FilterInfo = new FilterDefinition { FilterDesign = FilterDesign.Butterworth, FilterType = FilterType.Lowpass, Order = 4, SamplingRate = Rate, LowerCutoff = 10 };
            int total = Rate * 20;
            string path = Record(session, device, TwoTones(total));
            try
            {
                using (var recording = await Load(path))
                {
                    // Takes the definition from the loaded recording, not the one the recorder
                    // used.
                    def = recording.SessionInfo.CustomSignalDefinitions[0];
                    var stored = recording.ReadValues(def.Signal, new DateTime(0), total, out int read, 1);
                    // Both reads start at time 0 and ask for every sample.
                    var lowpassed = recording.ReadFilteredValues(def.Signal, new DateTime(0), total, out read, 1);
                    Assert.Equal(total, read);
                    AssertClose(Expected(stored, def), lowpassed);
                    // The 60 Hz tone is gone: what is left is the scaled 2 Hz tone.
                    Assert.True(lowpassed.Skip(Rate).Zip(stored.Skip(Rate), (f, s) => Math.Abs(f - def.GetScaledValue(s))).Max() > 0.5);

                    // Switching to a 30 Hz highpass; the update must refilter the whole signal
                    // from a fresh filter state, as Expected does.
                    def.FilterInfo = new FilterDefinition { FilterDesign = FilterDesign.Butterworth, FilterType = FilterType.Highpass, Order = 4, SamplingRate = Rate, LowerCutoff = 30 };
                    await recording.UpdateSignalAsync(def, CancellationToken.None);
                    AssertClose(Expected(stored, def), recording.ReadFilteredValues(def.Signal, new DateTime(0), total, out read, 1));
                    using (var reader = recording.GetSignalProcessedDataReader(def.Signal))
                    {
                        // The processed stream is rewound before reading, so the comparison starts
                        // at sample 0.
                        reader.BaseStream.Position = 0;
                        AssertClose(Expected(stored, def), Enumerable.Range(0, total).Select(n => (double)reader.ReadSingle()).ToArray());
                    }
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task OverlappingUpdatesOfOneNotchedSignalGiveWhatOneRunGives()
        {
            var session = OneSignalSession(out var device);
            // The notch applies to a recording of 120 s, exactly one fragment.
            session.CustomSignalDefinitions[0].NotchOption = NotchFilterOption.SixtyHz;
            int total = Rate * 120;
            string path = Record(session, device, TwoTones(total));
            try
            {
                using (var recording = await Load(path))
                {
                    var def = recording.SessionInfo.CustomSignalDefinitions[0];
                    // A single filtering run is the baseline.
                    var single = recording.ReadFilteredValues(def.Signal, new DateTime(0), total, out int read, 1);
                    // Two updates of the same definition run at once; the result must equal one
                    // run, with no double filtering or mixed output.
                    await Task.WhenAll(recording.UpdateSignalAsync(def, CancellationToken.None), recording.UpdateSignalAsync(def, CancellationToken.None));
                    AssertClose(single, recording.ReadFilteredValues(def.Signal, new DateTime(0), total, out read, 1));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task ChangedSessionIsNoticedAndKeptBySave()
        {
            var session = OneSignalSession(out var device);
            // Presets are filled before recording, so the loaded session starts out unchanged.
            session.InitializeSignalDefinitionFromPresets();
            string path = Record(session, device, TwoTones(Rate * 4));
            try
            {
                using (var recording = await Load(path))
                {
                    Assert.False(recording.HasSessionChanged());
                    recording.SessionInfo.CustomSignalDefinitions[0].NotchOption = NotchFilterOption.SixtyHz;
                    recording.SessionInfo.CustomSignalDefinitions[0].Units = "mV";
                    Assert.True(recording.HasSessionChanged());
                    // Save writes the edited session, after which nothing counts as changed.
                    recording.Save();
                    Assert.False(recording.HasSessionChanged());
                }
                using (var recording = await Load(path))
                {
                    Assert.False(recording.HasSessionChanged());
                    Assert.Equal(NotchFilterOption.SixtyHz, recording.SessionInfo.CustomSignalDefinitions[0].NotchOption);
                    Assert.Equal("mV", recording.SessionInfo.CustomSignalDefinitions[0].Units);
                    // After reloading with the notch set, a filtered read still returns every
                    // sample.
                    Assert.Equal(Rate * 4, recording.ReadFilteredValues(recording.SessionInfo.CustomSignalDefinitions[0].Signal, new DateTime(0), Rate * 4, out int read, 1).Length);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task ImporterTurnsAnSdCardFileIntoARecording()
        {
            // Channel 1 uses the ECG preset at gain 1, channel 2 is 24-bit at gain 2, and MEMS is
            // enabled.
            var config = new BioRadioConfiguration { Name = "Import", SampleRate = Rate };
            config.BioPotentialChannels[0].Enabled = true;
            config.BioPotentialChannels[0].PresetCode = (ushort)SignalPresets.ECG;
            config.BioPotentialChannels[0].Gain = 1;
            config.BioPotentialChannels[1].Enabled = true;
            config.BioPotentialChannels[1].BitResolution = 24;
            config.BioPotentialChannels[1].Gain = 2;
            config.MemsChannel.Enabled = true;
            var start = new DateTime(2021, 6, 7, 8, 9, 10);
            string sdFile = TempPath(".dat"), output = TempPath(".bcrx");
            try
            {
                // 10 s gives 1250 packets; the marker at 4.0 s goes into packet 500.
                StandInSdCard.Write(sdFile, config, start, 10, new[] { 4.0 });
                await new BioRadioRecordingImporter().ConvertBioRadioFileAsync(sdFile, output, null, "test");

                using (var recording = await Load(output))
                {
                    var defs = recording.SessionInfo.CustomSignalDefinitions;
                    // Two bio-potential channels and the enabled MEMS channel give 8 definitions.
                    Assert.Equal(8, defs.Count);
                    Assert.Equal("mV", defs[0].Units);
                    Assert.Equal(1000, defs[0].Gain);
                    Assert.Equal(FilterType.Bandpass, defs[0].FilterInfo.FilterType);
                    Assert.Equal(TimeSpan.FromSeconds(10), recording.RecordingLength);
                    // The header keeps the start time to the second, and this start has no
                    // fraction, so it must match exactly.
                    Assert.Equal(start, recording.RecordingStartTime);
                    Assert.Equal(1250, recording.TotalPacketsCount);
                    // Nothing was left out or repeated, so no packets are missing.
                    Assert.Equal(0, recording.MissingPackets);
                    for (int c = 0; c < 2; c++)
                    {
                        var channel = (BioPotentialChannelConfiguration)defs[c].Signal.Configuration;
                        var values = recording.ReadValues(defs[c].Signal, new DateTime(0), Rate * 10, out int read, 1);
                        Assert.Equal(Rate * 10, read);
                        for (int k = 0; k < read; k++)
                        {
                            // Counts are turned into values as count / 2^(b-1) * 4.5 / gain; a
                            // 24-bit count of 2^22, half of full scale, gives 0.5 * 4.5 / 2 =
                            // 1.125 on channel 2.
                            double expected = StandInWaveform.BioPotential(c + 1, channel.BitResolution, Rate, k) / Math.Pow(2, channel.BitResolution - 1) * 4.5 / channel.Gain;
                            Assert.True(Math.Abs(values[k] - expected) < 1e-6, defs[c].Signal.Name + " sample " + k + ": " + values[k] + " vs " + expected);
                        }
                    }
                    var marker = Assert.Single(recording.EventList);
                    // The upper bound of 4.016 allows two packet periods of 8 ms after 4.0 s.
                    Assert.InRange(marker.RecordedTime.TotalSeconds, 4.0, 4.016);
                }
            }
            finally
            {
                File.Delete(sdFile);
                File.Delete(output);
            }
        }
    }
}
