/*
 * Configuration for the event-marker channel, adding edge or level triggering and button polarity
 * to the base channel settings. Both are packed into one extra byte. The byte constructor reads it
 * at offset 0x23, GetBytes appends it after the base bytes, and Equals compares both settings.
 */
using System;
using System.Linq;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class EventMarkerChannelConfiguration : ChannelConfiguration
    {
        #region Constructors
        internal override ChannelTypeCode TypeCode
        {
            get 
            {
                return ChannelTypeCode.EventMarker;
            }
        }

        internal TransitionSensitivity Transition
        {
            get;
            set;
        }

        internal EventButtonPolarity Polarity
        {
            get;
            set;
        }

        /// <summary>
        /// The defaults, Edge and ActiveHigh, are written by GetBytes as 0x03.
        /// </summary>
        public EventMarkerChannelConfiguration()
        {
            this.Transition = TransitionSensitivity.Edge;
            this.Polarity = EventButtonPolarity.ActiveHigh;
        }

        internal EventMarkerChannelConfiguration(byte[] bytes) : base(bytes)
        {
            // Bit 0x2 set means Edge and clear means Level; bit 0x1 set means ActiveHigh and clear
            // means ActiveLow. So 0x02 gives Edge with ActiveLow, and other bits are ignored.
            byte addByte = bytes[0x23];
                        
            if ((addByte & 0x2) == 0x2)
            {
                this.Transition = TransitionSensitivity.Edge;
            }
            else
	        {
                this.Transition = TransitionSensitivity.Level;   
	        }

            if ((addByte & 0x1) == 0x1)
            {
                this.Polarity = EventButtonPolarity.ActiveHigh;
            } 
            else
	        {
                this.Polarity = EventButtonPolarity.ActiveLow;
	        }
        }              
        #endregion

        #region Helper Functions

        internal override byte[] GetBytes()
        {
            byte[] baseBytes = base.GetBytes();
            // Starts at 0 so each setting only adds its own bit: Level with ActiveLow writes 0x00.
            byte[] additionalBytes = new byte[] {0};
            if (this.Transition == TransitionSensitivity.Edge)
            {
                additionalBytes[0] |= 0x2;
            }
            if (this.Polarity == EventButtonPolarity.ActiveHigh)
            {
                additionalBytes[0] |= 0x1;               
            }
            return baseBytes.Concat(additionalBytes).ToArray();
  
        }

        #endregion

        #region Overrides

        public override bool  Equals(object obj)
        {
            if (base.Equals(obj))
            {
                return ((EventMarkerChannelConfiguration)obj).Transition == this.Transition && ((EventMarkerChannelConfiguration)obj).Polarity == this.Polarity;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes only the two extra settings, which Equals also requires to match, so equal
        /// markers hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Polarity.GetHashCode() ^ this.Transition.GetHashCode();
        }

        #endregion
    }
}
