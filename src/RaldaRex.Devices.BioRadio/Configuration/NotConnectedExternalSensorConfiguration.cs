/*
 * Placeholder configuration for an empty external sensor slot, with type code NotConnected and
 * nothing beyond the base channel settings. The default BioRadioConfiguration fills all ten
 * external slots with it.
 */
using System;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class NotConnectedExternalSensorConfiguration : ChannelConfiguration
    {
        internal override ChannelTypeCode TypeCode
        {
            get
            {
                return ChannelTypeCode.NotConnected;
            }
        }

        public NotConnectedExternalSensorConfiguration()
        {
        }

        public NotConnectedExternalSensorConfiguration(byte[] bytes) : base(bytes)
        {
        }
    }
}
