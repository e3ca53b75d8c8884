/*
 * Configuration for an auxiliary channel, whose stored preset code is read and written as an
 * AuxiliaryTransducerType and whose type code is Auxiliary.
 */
using System;
using System.Xml.Serialization;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class AuxiliaryChannelConfiguration : ChannelConfiguration
    {
        public AuxiliaryChannelConfiguration()
        {
        }

        /// <summary>
        /// XmlIgnore keeps this enum view out of XML; the value itself lives in the base preset
        /// code as a ushort.
        /// </summary>
        [XmlIgnore]
        public new AuxiliaryTransducerType PresetCode
        {
            get
            {
                return (AuxiliaryTransducerType)base.PresetCode;
            }
            set
            {
                base.PresetCode = (ushort)value;
            }
        }

        public AuxiliaryChannelConfiguration(byte[] bytes) : base(bytes)
        {
        }

        internal override ChannelTypeCode TypeCode
        {
            get
            {
                return ChannelTypeCode.Auxiliary;
            }
        }
    }
}
