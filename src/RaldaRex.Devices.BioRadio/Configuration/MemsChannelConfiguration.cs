/*
 * Configuration for the MEMS channel, adding a measurement range of 5, 8 or 16 g to the base
 * channel settings. The range is one byte, read at offset 0x23 by the byte constructor and
 * appended after the base bytes by GetBytes. Both directions use the codes 0x05, 0x08 and 0x10.
 */
using System;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class MemsChannelConfiguration : ChannelConfiguration
    {
        internal override ChannelTypeCode TypeCode
        {
            get 
            {
                return ChannelTypeCode.Mems;
            }
        }

        internal MemsRange Range
        {
            get;
            set;
        }

        internal MemsChannelConfiguration(byte[] bytes) : base(bytes)
        {
            byte addByte = bytes[0x23];
            // Only 0x05, 0x08 and 0x10 are accepted; any other value, such as 0x00, throws
            // ArgumentException.
            switch (addByte)
            {
                case 0x05:
                    Range = MemsRange.FiveG;
                    break;
                case 0x08:
                    Range = MemsRange.EightG;
                    break;
                case 0x10:
                    Range = MemsRange.SixteenG;
                    break;
                default:
                    throw new ArgumentException("Range is invalid");
            }
        }

        public MemsChannelConfiguration()
        {
            this.Range = MemsRange.EightG;
        }

        internal override byte[] GetBytes()
        {
            byte[] baseBytes = base.GetBytes();
            // 0x5 serves FiveG and any unmatched range; EightG becomes 0x8 and SixteenG 0x10.
            byte rangeByte = 0x5;
            if (Range == MemsRange.EightG)
            {
                rangeByte = 0x8;
            } 
            else if (Range == MemsRange.SixteenG)
            {
                rangeByte = 0x10;
            }
            int baseLen = baseBytes.Length;
            // One byte longer than the base block, with the range in the last position.
            byte[] toReturn = new byte[baseLen + 1];
            Buffer.BlockCopy(baseBytes, 0, toReturn, 0, baseLen);
            toReturn[toReturn.Length - 1] = rangeByte;
            return toReturn;
        }

        public override bool  Equals(object obj)
        {
            if (base.Equals(obj))
            {
                MemsChannelConfiguration other = obj as MemsChannelConfiguration;
                // Requires the other object to be a MEMS configuration with the same range.
                return other != null && this.Range == other.Range;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.Range.GetHashCode();
        }
    }
}
