/*
 * Checks how a capture session turns a channel's operation mode and preset code into a signal
 * definition, how a definition's notch option creates or drops its notch filter, and that the JSON
 * converter restores a BioRadio configuration with changed channels and external sensors. Each
 * test builds its own objects, so no test depends on another's state.
 */
using System.Linq;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.SignalProcessing.Filtering;
using Xunit;

namespace BioCapture.Tests.Core
{
    public class SessionTests
    {
        /// <summary>
        /// Each row gives the channel mode, the preset code set on the channel, then the preset,
        /// gain, units and filter type expected afterwards. The mode wins over the code when they
        /// differ: in the GSR row the channel starts with the ECG code and ends with the GSR
        /// preset, gain 1, µS and no filter, and in the RIP row a Custom code becomes RIP.
        /// </summary>
        [Theory]
        [InlineData(BioPotentialChannelMode.Normal, SignalPresets.ECG, SignalPresets.ECG, 1000, "mV", FilterType.Bandpass)]
        [InlineData(BioPotentialChannelMode.Normal, SignalPresets.EOG, SignalPresets.EOG, 1000, "mV", FilterType.Lowpass)]
        [InlineData(BioPotentialChannelMode.GSR, SignalPresets.ECG, SignalPresets.GSR, 1, "µS", FilterType.None)]
        [InlineData(BioPotentialChannelMode.TestSignal, SignalPresets.ECG, SignalPresets.TEST, 1, "V", FilterType.None)]
        [InlineData(BioPotentialChannelMode.RIP, SignalPresets.Custom, SignalPresets.RIP, 1000, "mV", FilterType.Bandpass)]
        public void PresetsFollowTheChannelModeAndPresetCode(BioPotentialChannelMode mode, SignalPresets code, SignalPresets preset, double gain, string units, FilterType filterType)
        {
            // The signal is built on this same channel object, so the assertion on
            // channel.PresetCode below sees the code that InitializeSignalDefinitionFromPresets
            // writes back into the configuration.
            var channel = new BioPotentialChannelConfiguration { ChannelIndex = 1, Enabled = true, OperationMode = mode, PresetCode = (ushort)code };
            var session = BioCaptureSession.Create();
            session.CustomSignalDefinitions.Add(new CustomSignalDefinition(new BioPotentialSignal(new SignalGroup(), null, 500, channel)));

            // This runs after the definition is added, because it acts on the definitions held in
            // session.CustomSignalDefinitions.
            session.InitializeSignalDefinitionFromPresets();

            var def = session.CustomSignalDefinitions[0];
            Assert.Equal((ushort)preset, channel.PresetCode);
            Assert.Equal(gain, def.Gain);
            Assert.Equal(units, def.Units);
            Assert.Equal(filterType, def.FilterInfo.FilterType);
            // The 500 given to the signal constructor comes through as the filter's sampling rate
            // in every row, whatever the preset.
            Assert.Equal(500, def.FilterInfo.SamplingRate);
            // Only the ECG row checks the Butterworth design and the 0.5 to 20 cutoffs; the other
            // presets leave these fields unasserted.
            if (preset == SignalPresets.ECG)
            {
                Assert.Equal(FilterDesign.Butterworth, def.FilterInfo.FilterDesign);
                Assert.Equal(new[] { 0.5, 20.0 }, new[] { def.FilterInfo.LowerCutoff, def.FilterInfo.UpperCutoff });
            }
        }

        [Fact]
        public void NotchFollowsTheSelectedOptionBackToNone()
        {
            var channel = new BioPotentialChannelConfiguration { ChannelIndex = 1, Enabled = true };
            var def = new CustomSignalDefinition(new BioPotentialSignal(new SignalGroup(), null, 250, channel));

            // Setting FiftyHz builds a notch filter, and switching back to None must clear it to
            // null rather than keep the old filter.
            def.NotchOption = NotchFilterOption.FiftyHz;
            Assert.NotNull(def.NotchFilter);
            def.NotchOption = NotchFilterOption.None;
            Assert.Null(def.NotchFilter);
        }

        [Fact]
        public void JsonConverterRoundTripsChangedChannelsAndExternalSensors()
        {
            var config = new BioRadioConfiguration { Name = "Json", SampleRate = 1000, Termination = BioPotentialTermination.SingleEnded, PatientGroundDriven = true };
            // Channel 2 is changed on every property set below, so it differs from the rest of
            // BioPotentialChannels and any field the converter drops breaks the equality checks.
            var chest = config.BioPotentialChannels[2];
            chest.Enabled = true;
            chest.Name = "Chest";
            chest.Gain = 4;
            chest.BitResolution = 24;
            chest.OperationMode = BioPotentialChannelMode.RIP;
            chest.Coupling = CouplingType.AC;
            chest.PresetCode = (ushort)SignalPresets.RIP;
            config.MemsChannel.Enabled = true;
            config.ExternalSensors[0] = new PulseOxChannelConfiguration { ChannelIndex = 11, Enabled = true, Name = "Finger" };
            config.ExternalSensors[1] = new AuxiliaryChannelConfiguration { ChannelIndex = 12, Enabled = true, PresetCode = AuxiliaryTransducerType.Temperature };
            var converter = new BioRadioConfigurationJsonConverter();

            // GetJson and DeserializeJson are chained directly, so the test covers the converter's
            // own round trip and no stored file.
            var back = converter.DeserializeJson(converter.GetJson(config));

            Assert.Equal(config, back);
            // The channel arrays are compared element by element, in order, in addition to the
            // whole-configuration equality above.
            Assert.Equal(config.BioPotentialChannels.ToArray(), back.BioPotentialChannels.ToArray());
            Assert.Equal(1000, back.SampleRate);
            Assert.Equal(BioPotentialTermination.SingleEnded, back.Termination);
            Assert.True(back.PatientGroundDriven);
            Assert.True(back.MemsChannel.Enabled);
            var pulseOx = Assert.IsType<PulseOxChannelConfiguration>(back.ExternalSensors[0]);
            Assert.Equal(new object[] { 11, true, "Finger" }, new object[] { pulseOx.ChannelIndex, pulseOx.Enabled, pulseOx.Name });
            var aux = Assert.IsType<AuxiliaryChannelConfiguration>(back.ExternalSensors[1]);
            Assert.Equal(new object[] { 12, true, AuxiliaryTransducerType.Temperature }, new object[] { aux.ChannelIndex, aux.Enabled, aux.PresetCode });
            // Only slots 0 and 1 were replaced; every later slot must come back as
            // NotConnectedExternalSensorConfiguration.
            Assert.All(back.ExternalSensors.Skip(2), s => Assert.IsType<NotConnectedExternalSensorConfiguration>(s));
        }
    }
}
