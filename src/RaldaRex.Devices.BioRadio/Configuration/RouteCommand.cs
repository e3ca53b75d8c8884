using System;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    /// <summary>
    /// Values are single bits so several settings can be combined in one value.
    /// </summary>
    [Flags]
    internal enum BioRadioConfigFlags
    {
        /// <summary>
        /// Each flag is off when its bit is 0 and on when it is 1.
        /// </summary>
        ConnCheck = 1,// 0: CON check is off. 1: CON check is on
        DrvGround = 2,//0: electrodes not connected to driven ground. 1: electrodes connected to driven ground
        SingleEnded = 4,//0: Differential. 1: Single ended.
    }

    /// <summary>
    /// Define what type of signal is to be routed to a specific BNC output.
    /// </summary>
    /// <remarks>
    /// <para>This corresponds to the communications API bit definitions as follows:
    /// x0: NotConnected
    /// x1 Data: NotConnected
    /// x1 Clock: EventMarker
    /// ##0-19 Analog: Auxiliary (Currently the Demo Board is also defined as Auxiliary, but we could make this its own type if desired)
    /// 20-22 Digital: Mems
    /// Note that ChannelTypeCode values are 2-bit signed values.
    /// We could just collapse the two lettered output lines together into one value. They mean the same thing; 
    /// you just need to know if the output is Clock or Data and for Analog indicate the physical sensor that should be connected.
    /// </para>
    /// <para>Note that channel types 4,5 & 6 aren't shown in the 32-bit indicators for primary route and status, i.e. they are "hidden".</para>
    /// </remarks>
    internal enum ChannelTypeCode
    {
        BioPotential = 0, //Corresponds to API code "A"
        EventMarker = 1,  //Corresponds to API code "L"
        Mems = 2, //Corresponds to API code "C"
        //Sensor Port channels:
        Auxiliary = 3, //Corresponds to API code "S"
        /// <summary>
        /// Per the remarks above, this type is hidden from the 32-bit route and status indicators.
        /// </summary>
        PulseOx = 4, //Corresponds to API code "O"
        /// <summary>
        /// This is a catchall for TransJaw 3rd pump, Footswitch port & OTG ports 1-3
        /// </summary>
        NotConnected = 255  //Not an explicitly defined API code.
    }

    /// <summary>
    /// Values are implicit and run 0 to 2, so inserting a member shifts the ones after it.
    /// </summary>
    internal enum MemsRange
    {
        FiveG = 0,
        EightG,//Default
        SixteenG
    }

}
