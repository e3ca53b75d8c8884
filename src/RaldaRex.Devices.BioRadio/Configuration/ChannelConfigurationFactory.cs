/*
 * Turns a raw channel block into the matching ChannelConfiguration subclass, chosen by the type
 * code in the block's second byte; this is how recorded headers become typed channels.
 */
using System;
namespace RaldaRex.Devices.BioRadio.Configuration
{
    /// <summary>
    /// Used to create ChannelConfiguration objects based on channel configuration bytes.
    /// </summary>
    static class ChannelConfigurationFactory
    {
        public static ChannelConfiguration GetChannelConfiguration(byte[] bytes)
        {
            // Byte 1 selects the type, and the whole block goes to the chosen constructor. Any
            // code not listed throws NotSupportedException.
            ChannelTypeCode code = (ChannelTypeCode)bytes[1];
            switch (code)
            {
                case ChannelTypeCode.BioPotential:
                    return new BioPotentialChannelConfiguration(bytes);
                case ChannelTypeCode.EventMarker:
                    return new EventMarkerChannelConfiguration(bytes);
                case ChannelTypeCode.Mems:
                    return new MemsChannelConfiguration(bytes);
                case ChannelTypeCode.PulseOx:
                    return new PulseOxChannelConfiguration(bytes);
                case ChannelTypeCode.Auxiliary:
                    return new AuxiliaryChannelConfiguration(bytes);
                case ChannelTypeCode.NotConnected:
                    return new NotConnectedExternalSensorConfiguration(bytes);
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
