using System.Xml.Serialization;
using System.ComponentModel;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    /// <summary>
    /// Returns the terminations available for the analog input channels on BioRadio.
    /// </summary>
    public enum CouplingType
    {
        /// <summary>
        /// DC Coupling.
        /// </summary>
        DC = 0,
        /// <summary>
        /// AC Coupling. Puts a 1Hz high-pass filter on the signal.
        /// </summary>
        AC = 1
    }

    /// <summary>
    /// Defines the transducer types supported by the BioRadio Auxiliary Sensor connection.
    /// </summary>
    public enum AuxiliaryTransducerType
    {
        /// <summary>
        /// The Description attributes supply the display text, which differs from the member names
        /// by a space.
        /// </summary>
        [Description("Blood Pressure")]
        /// <summary>
        /// A MEMs-based pressure sensor.
        /// </summary>
        BloodPressure = 0,
        [Description("Flow Rate")]
        FlowRate = 1,
        /// <summary>
        /// A ground reaction force plate
        /// </summary>
        [Description("Force Plate")]
        ForcePlate = 2,
        /// <summary>
        /// A measurement device for hand strength.
        /// </summary>
        [Description("Grip Strength")]
        GripStrength = 3,
        /// <summary>
        /// A temperature probe typically used for core temperature measurement
        /// </summary>
        [Description("Temperature")]
        Temperature = 4
    }

    /// <summary>
    /// Can be used to program the button input to the BioRadio to either close or open the BioRadio's internal relay.
    /// </summary>
    public enum TransitionSensitivity
    {
        /// <summary>
        /// Button press (signal edge transition) is what causes the BioRadio to open or close the internal relay.
        /// </summary>
        Edge,
        /// <summary>
        /// I.e. Toggle switch instead of momentary switch.
        /// </summary>
        Level,
        None
    }

    /// <summary>
    /// Specifies whether the button input will either open or close the BioRadio connection.
    /// </summary>
    public enum EventButtonPolarity
    {
        /// <summary>
        /// Explicit values fix the numbers, so reordering the members does not change them.
        /// </summary>
        ActiveHigh = 0,
        ActiveLow = 1
    }





}
