/*
 * Tests the byte form of single channel configurations and of whole BioRadio configurations.
 * Channel builds a filled-in configuration for each kind, and ChannelConfigurationFactory must
 * rebuild the same concrete type from GetBytes alone. Equality is shown to ignore ChannelIndex. A
 * configuration saved from one BioRadioDevice and set on another must also rebuild that device's
 * signal lists in channel order.
 */
using System.IO;
using System.Linq;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using Xunit;

namespace BioCapture.Tests.Devices
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Each call returns a new object, so a test can change the result without affecting
        /// another call. Any kind not listed, including "NotConnected", falls to the default branch
        /// and yields a NotConnectedExternalSensorConfiguration at index 20.
        /// </summary>
        static ChannelConfiguration Channel(string kind)
        {
            switch (kind)
            {
                case "BioPotential":
                    // The BioPotential case sets a name, Saved false, gain, mode, coupling and bit
                    // resolution, so a round trip that lost any of them fails the equality check.
                    return new BioPotentialChannelConfiguration { ChannelIndex = 3, Name = "ECG lead II", PresetCode = 7, Enabled = true, Saved = false,
                        Gain = 4, OperationMode = BioPotentialChannelMode.GSR, Coupling = CouplingType.AC, BitResolution = 16 };
                case "EventMarker":
                    return new EventMarkerChannelConfiguration { ChannelIndex = 9, Enabled = true, Transition = TransitionSensitivity.Level, Polarity = EventButtonPolarity.ActiveLow };
                case "Mems":
                    return new MemsChannelConfiguration { ChannelIndex = 10, Enabled = true, Streamed = false, Range = MemsRange.SixteenG };
                case "PulseOx":
                    return new PulseOxChannelConfiguration { ChannelIndex = 11, Name = "finger", Enabled = true };
                case "Auxiliary":
                    return new AuxiliaryChannelConfiguration { ChannelIndex = 14, Enabled = true, PresetCode = AuxiliaryTransducerType.BloodPressure };
                default:
                    return new NotConnectedExternalSensorConfiguration { ChannelIndex = 20 };
            }
        }

        [Theory]
        [InlineData("BioPotential")]
        [InlineData("EventMarker")]
        [InlineData("Mems")]
        [InlineData("PulseOx")]
        [InlineData("Auxiliary")]
        [InlineData("NotConnected")]
        public void ChannelBlockRoundTripsThroughTheFactory(string kind)
        {
            ChannelConfiguration original = Channel(kind);

            // The factory receives only the bytes, so it has to tell the kind from the block
            // itself; picking the wrong type fails the IsType check.
            ChannelConfiguration back = ChannelConfigurationFactory.GetChannelConfiguration(original.GetBytes());

            Assert.IsType(original.GetType(), back);
            // ChannelIndex is asserted on its own because equality does not compare it, as
            // EqualChannelsOnOtherIndicesHashAlike shows.
            Assert.Equal(original.ChannelIndex, back.ChannelIndex);
            Assert.Equal(original, back);
        }

        [Fact]
        public void NonAsciiNamesKeepTheFixedBlocksInPlace()
        {
            var config = new BioRadioConfiguration { Name = "Labor Büro", SampleRate = 1000, PatientGroundDriven = true };
            // The clone is checked only for SampleRate and PatientGroundDriven; its non-ASCII Name
            // is not asserted.
            var clone = (BioRadioConfiguration)config.Clone();
            var channel = (BioPotentialChannelConfiguration)Channel("BioPotential");
            // The long accented name sits in the same block as the other fields; the assertion
            // compares only the fields stored with it, not the name itself.
            channel.Name = "Électrode thoracique gauche 12";

            var back = (BioPotentialChannelConfiguration)ChannelConfigurationFactory.GetChannelConfiguration(channel.GetBytes());

            Assert.Equal(1000, clone.SampleRate);
            Assert.True(clone.PatientGroundDriven);
            Assert.Equal(new object[] { channel.PresetCode, channel.Enabled, channel.Saved, channel.Gain, channel.BitResolution },
                new object[] { back.PresetCode, back.Enabled, back.Saved, back.Gain, back.BitResolution });
        }

        [Fact]
        public void EqualChannelsOnOtherIndicesHashAlike()
        {
            var first = Channel("BioPotential");
            var second = Channel("BioPotential");
            // Only the index differs, and the equal values and matching hash codes show that both
            // Equals and GetHashCode leave ChannelIndex out. Including the index in either one
            // would fail this test.
            second.ChannelIndex = 5;

            Assert.Equal(first, second);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }

        /// <summary>
        /// The three enabled channels get distinct bit resolutions, so the later assertion on 12,
        /// 16 and 24 checks both the count and the order of the rebuilt biopotential signals.
        /// Channel 5 is named but left disabled.
        /// </summary>
        static BioRadioConfiguration SampleConfiguration()
        {
            var config = new BioRadioConfiguration { Name = "Lab 2", SampleRate = 1000, Termination = BioPotentialTermination.Differential, PatientGroundDriven = true };
            int[] bits = { 12, 16, 24 };
            for (int c = 0; c < 3; c++)
            {
                config.BioPotentialChannels[c].Enabled = true;
                config.BioPotentialChannels[c].BitResolution = bits[c];
                config.BioPotentialChannels[c].Gain = 2;
            }
            config.BioPotentialChannels[5].Name = "unused";
            config.MemsChannel.Enabled = true;
            config.ExternalSensors[0] = new PulseOxChannelConfiguration { ChannelIndex = 11, Enabled = true };
            config.ExternalSensors[3] = new AuxiliaryChannelConfiguration { ChannelIndex = 14, Enabled = true, PresetCode = AuxiliaryTransducerType.FlowRate };
            return config;
        }

        [Fact]
        public void SavedConfigurationIsSetBackAndTheSignalsFollowIt()
        {
            BioRadioConfiguration original = SampleConfiguration();
            // The saving device takes the configuration directly; only what SaveConfiguration
            // writes is used afterwards.
            var saving = new BioRadioDevice(new HardwareLinkHandler(new RingBufferTransport()), "virtual", original);
            var stream = new MemoryStream();
            saving.SaveConfiguration(stream);

            var device = new BioRadioDevice(new HardwareLinkHandler(new RingBufferTransport()), "virtual", new BioRadioConfiguration());
            // A device built with a blank configuration starts with no biopotential signals, so
            // every signal counted below comes from SetConfiguration.
            Assert.Empty(device.BioPotentialSignals);
            // Writing leaves the MemoryStream positioned at its end. Without the rewind,
            // SetConfiguration would start reading where nothing remains.
            stream.Position = 0;
            device.SetConfiguration(stream);

            BioRadioConfiguration back = device.GetConfiguration();
            Assert.Equal(original, back);
            Assert.Equal(1000, back.SampleRate);
            Assert.Equal(BioPotentialTermination.Differential, back.Termination);
            Assert.True(back.PatientGroundDriven);
            Assert.Equal(original.MemsChannel, back.MemsChannel);
            Assert.Equal(original.ExternalSensors, back.ExternalSensors);
            Assert.Equal(new[] { 12, 16, 24 }, device.BioPotentialSignals.Cast<BioPotentialSignal>()
                .Select(s => ((BioPotentialChannelConfiguration)s.Configuration).BitResolution));
            // In this configuration, the enabled MEMS channel yields 6 signals, the pulse-ox
            // sensor in slot 0 yields 3, and the auxiliary sensor in slot 3 yields 1.
            Assert.Equal(6, device.MemsSignals.Count);
            Assert.Equal(3, device.PulseOxSignals.Count);
            Assert.Single(device.AuxiliarySignals);
        }
    }
}
