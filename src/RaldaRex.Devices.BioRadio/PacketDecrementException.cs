/*
 * An exception holding an unsigned difference, set at construction and replaceable through Diff,
 * which Message reports as "Packet decrement by" that number.
 */
using System;

namespace RaldaRex.Devices.BioRadio
{
    class PacketDecrementException : Exception
    {
        private uint diff;

        public uint Diff {
            get { return diff; }
            set { diff = value; }
        }

        public PacketDecrementException(uint diff)
        {
            this.diff = diff;
        }

        public override string Message
        {
            get
            {
                return $"Packet decrement by {diff}";
            }
        }
    }
}
