/*
 * Event data for button events, holding a single TimeSpan named PressedTime.
 */
using System;

namespace RaldaRex.Devices.BioRadio
{
    public class BioRadioButtonEventArgs: EventArgs
    {
        public TimeSpan PressedTime { get; set; }
    }
}
