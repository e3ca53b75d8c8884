using System;

namespace RaldaRex.Devices.Common
{
    public enum DeviceTypeCode
    {
        BioRadio
    }

    /// <summary>A fault on the link to a device.</summary>
    public class CommunicationErrorArgs : EventArgs
    {
        public enum DaqDeviceError
        {
            /// <summary>The device stopped answering; it is disconnected.</summary>
            DeviceDisconnected,
            /// <summary>Streamed packets were lost.</summary>
            DaqGap
        }

        public DaqDeviceError Error { get; set; }
    }

    /// <summary>Names a signal and its group.</summary>
    public class SignalDataEventArgs : EventArgs
    {
        public SignalDataEventArgs(SignalGroup group, Signal signal)
        {
            Group = group;
            Signal = signal;
        }

        public SignalGroup Group { get; private set; }

        public Signal Signal { get; private set; }
    }
}
