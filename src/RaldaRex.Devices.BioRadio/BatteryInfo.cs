using System;

namespace RaldaRex.Devices.BioRadio
{
    /// <summary>
    /// A struct for returning actively updated Battery info. See 
    /// <see cref="BioRadio.BatteryStatus">BioRadio.BatteryStatus</see>.
    /// </summary>
    public struct BatteryInfo
    {
        /// <summary>
        /// Only Voltage is public; the other fields cannot be read outside this struct.
        /// </summary>
        public double Voltage; //Battery voltage
        /// <summary>
        /// Held as a signed value, so it can be negative.
        /// </summary>
        private Int32 Current; //Battery current in uA
        private UInt16 ChargeState; //Charger state.
    }
}
