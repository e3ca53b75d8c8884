/*
 * Configuration for a pulse oximetry channel, adding nothing to the base channel settings except
 * the PulseOx type code, which ChannelConfigurationFactory maps back to this class.
 */
using System;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class PulseOxChannelConfiguration : ChannelConfiguration
    {
        public PulseOxChannelConfiguration()
        {
        }

        public PulseOxChannelConfiguration(byte[] bytes) : base(bytes)
        {
        }

        internal override ChannelTypeCode TypeCode
        {
            get
            {
                return ChannelTypeCode.PulseOx;
            }
        }
    }
}
