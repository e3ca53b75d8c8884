// Stand-in for the data relay and the BioRadio behind it: builds the device's configuration
// blocks and its Vendor_0xb0 data packets, laid out as BioRadioDevice unpacks them.
using System;
using System.Linq;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace BcDataRelay
{
    /// <summary>A configuration as the device keeps it: the global block and 20 channel blocks.</summary>
    public class ConfigurationBlocks
    {
        public byte[] Global;
        public byte[][] Channels = new byte[20][];

        public ConfigurationBlocks(BioRadioConfiguration config)
        {
            Global = config.ToGlobalConfigByteArray();
            for (int c = 0; c < 20; c++)
                Channels[c] = config.Channels[c].GetBytes();
        }

        /// <summary>Builds the configuration from the blocks, as BioRadioDeviceManager.CreateVirtualDevice does.</summary>
        public BioRadioConfiguration ToConfiguration()
        {
            var config = new BioRadioConfiguration(Global);
            for (int c = 0; c < 20; c++)
            {
                var chan = ChannelConfigurationFactory.GetChannelConfiguration(Channels[c]);
                if (c < 10)
                    config.Channels[c].AssignFrom(chan);
                else
                    config.Channels[c] = chan;
            }
            return config;
        }
    }

    /// <summary>
    /// Builds the device's data packets (command Vendor_0xb0), one every 8 ms: packet id
    /// (big-endian), status word, then two sub-frames of MEMS data (six signed 16-bit values),
    /// bio-potential samples (SampleRate / 250 per channel, bit-packed most significant bit first
    /// at each channel's resolution) and the enabled external sensors in slot order (auxiliary: 2
    /// bytes, pulse-ox: status, infrared (2), heart rate (9 bits) and SpO2 (7 bits)). The values
    /// are StandInWaveform's.
    /// </summary>
    public class StandInPacketBuilder
    {
        /// <summary>Battery voltage code sent in the status word and the status reply (0.00244 V a count: about 4.0 V).</summary>
        public const int BatteryVoltageCounts = 1640;

        private readonly BioRadioConfiguration config;
        private readonly BioPotentialChannelConfiguration[] bioChannels;
        private readonly ChannelConfiguration[] externalSensors;
        private readonly int samplesPerSubFrame;
        private readonly int subFrameSize;

        public StandInPacketBuilder(BioRadioConfiguration config)
        {
            this.config = config;
            int lastIndex = config.Termination == BioPotentialTermination.Differential ? 8 : 4;
            bioChannels = config.BioPotentialChannels.Where(c => c.Enabled && c.ChannelIndex <= lastIndex).ToArray();
            externalSensors = config.ExternalSensors.Where(s => s.Enabled && (s is AuxiliaryChannelConfiguration || s is PulseOxChannelConfiguration)).ToArray();
            samplesPerSubFrame = config.SampleRate / 250;
            int bioBits = bioChannels.Sum(c => c.BitResolution) * samplesPerSubFrame;
            subFrameSize = (config.MemsChannel.Enabled ? 12 : 0) + (bioBits + 7) / 8
                + externalSensors.Sum(s => s is AuxiliaryChannelConfiguration ? 2 : 5);
        }

        /// <summary>
        /// Status value carried in packet n: the code cycles 0..7 (BioRadioStatusCode order), the
        /// battery voltage code (2) carries BatteryVoltageCounts, the others 100 times the code.
        /// </summary>
        public static int StatusValue(int code)
        {
            return code == 2 ? BatteryVoltageCounts : 100 * code;
        }

        /// <summary>Packet number n of the stream (waveform samples from 2n sub-frames on), framed.</summary>
        public byte[] BuildFramed(long packetNumber, ushort packetId, bool markerPressed)
        {
            return HardwareLinkHandler.Frame(Build(packetNumber, packetId, markerPressed), true);
        }

        public DeviceDataPacket Build(long packetNumber, ushort packetId, bool markerPressed)
        {
            byte[] data = new byte[4 + 2 * subFrameSize];
            data[0] = (byte)(packetId >> 8);
            data[1] = (byte)packetId;
            int code = (int)(packetNumber % 8);
            int value = StatusValue(code);
            data[2] = (byte)((markerPressed ? 0x80 : 0) | (code << 4) | ((value >> 8) & 0x0F));
            data[3] = (byte)value;

            int pos = 4;
            for (int subFrame = 0; subFrame < 2; subFrame++)
            {
                long k = 2 * packetNumber + subFrame;
                if (config.MemsChannel.Enabled)
                {
                    for (int axis = 0; axis < 6; axis++)
                    {
                        Write16(data, pos, StandInWaveform.Mems(axis, k));
                        pos += 2;
                    }
                }

                int bitPos = pos * 8;
                for (int s = 0; s < samplesPerSubFrame; s++)
                {
                    foreach (var channel in bioChannels)
                    {
                        long sample = StandInWaveform.BioPotential(channel.ChannelIndex, channel.BitResolution, config.SampleRate, k * samplesPerSubFrame + s);
                        for (int bit = channel.BitResolution - 1; bit >= 0; bit--, bitPos++)
                        {
                            if (((sample >> bit) & 1) != 0)
                                data[bitPos / 8] |= (byte)(0x80 >> (bitPos % 8));
                        }
                    }
                }
                pos = (bitPos + 7) / 8;

                foreach (var sensor in externalSensors)
                {
                    if (sensor is AuxiliaryChannelConfiguration)
                    {
                        Write16(data, pos, StandInWaveform.Auxiliary(k));
                        pos += 2;
                    }
                    else
                    {
                        long heartRate = StandInWaveform.PulseOxHeartRate(k);
                        data[pos] = 0x80; // valid data
                        Write16(data, pos + 1, StandInWaveform.PulseOxInfrared(k));
                        data[pos + 3] = (byte)(heartRate >> 1);
                        data[pos + 4] = (byte)(((heartRate & 1) << 7) | (StandInWaveform.PulseOxSpO2(k) & 0x7F));
                        pos += 5;
                    }
                }
            }
            return new DeviceDataPacket { Command = DeviceDataPacket.DeviceCommand.Vendor_0xb0, Data = data };
        }

        private static void Write16(byte[] data, int pos, long value)
        {
            data[pos] = (byte)(value >> 8);
            data[pos + 1] = (byte)value;
        }
    }
}
