/*
 * Defines what callers see of a data-acquisition device, and an abstract base that drives one over
 * a hardware link. The base holds connection, acquisition and lock flags and the link itself.
 * Assigning Connection moves the status-packet handler from the old link to the new one. Identity,
 * lock, unlock and clock commands are built as packets by Command and sent with one fixed retry
 * count and timeout. In virtual mode these commands skip the link and only update local state.
 * Subclasses supply signal groups, packet handling and acquisition start and stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RaldaRex.Devices.Common
{
    /// <summary>A data-acquisition device as its users see it.</summary>
    public interface IDaqDevice
    {
        string Name { get; }
        bool IsConnected { get; }
        bool IsAcquiring { get; }
        List<SignalGroup> SignalGroups { get; }
        event EventHandler<CommunicationErrorArgs> CommunicationError;
        bool Connect();
        void Disconnect();
        void StartAcquisition();
        void StopAcquisition();
    }

    /// <summary>
    /// Base of a device on a link. Streamed packets go first to ProcessPacketForStatusData
    /// (subscribed when the link is set), then, while acquiring, to ProcessPacketForSignalData.
    /// A virtual device (one playing a recording) sends nothing to its link.
    /// </summary>
    public abstract class DaqDevice : IDaqDevice
    {
        /// <summary>
        /// Every command sent by this class passes these two values to SendCommand as its retry
        /// count and timeout.
        /// </summary>
        private const int CommandRetries = 5;
        private const int CommandTimeoutMilliseconds = 1000;

        private HardwareLinkHandler connection;

        protected DaqDevice(bool isVirtualMode)
        {
            IsVirtualMode = isVirtualMode;
            SignalGroups = new List<SignalGroup>();
        }

        /// <summary>
        /// Connection is assigned before InitializeSignalGroups, so the status handler is already
        /// subscribed when groups are built. Because InitializeSignalGroups is called from a base
        /// constructor, the subclass override runs before the subclass constructor body.
        /// </summary>
        internal DaqDevice(HardwareLinkHandler connection, string name, int? signalBufferSize)
            : this(false)
        {
            Connection = connection;
            Name = name;
            InitializeSignalGroups(signalBufferSize);
        }

        public event EventHandler<CommunicationErrorArgs> CommunicationError;

        public event EventHandler<SignalDataEventArgs> SignalBufferOverflow;

        public string Name { get; protected set; }

        /// <summary>The identity the device reported (see GetDeviceId).</summary>
        public string DeviceId { get; private set; }

        public bool IsVirtualMode { get; private set; }

        public bool IsConnected { get; protected set; }

        public bool IsAcquiring { get; protected set; }

        public bool IsDeviceLocked { get; protected set; }

        public List<SignalGroup> SignalGroups { get; private set; }

        /// <summary>The device's link; setting it subscribes ProcessPacketForStatusData to its data messages.</summary>
        protected internal HardwareLinkHandler Connection
        {
            get { return connection; }
            set
            {
                // Unsubscribing first stops the old link from still delivering packets here.
                // Assigning the same link again leaves exactly one subscription, and assigning
                // null detaches the device.
                if (connection != null)
                    connection.DataMessageReceived -= ProcessPacketForStatusData;
                connection = value;
                if (connection != null)
                    connection.DataMessageReceived += ProcessPacketForStatusData;
            }
        }

        internal abstract DeviceTypeCode DeviceType { get; }

        internal abstract void InitializeSignalGroups(int? signalBufferSize);

        internal abstract void ProcessPacketForStatusData(DeviceDataPacket packet);

        internal abstract void ProcessPacketForSignalData(DeviceDataPacket packet);

        internal abstract bool WaitForStatusInitialization();

        public abstract void StartAcquisition();

        public abstract void StopAcquisition();

        /// <summary>
        /// In the code shown this always returns true. In virtual mode it opens nothing and only
        /// sets the flag.
        /// </summary>
        public virtual bool Connect()
        {
            if (!IsVirtualMode)
                Connection.Open();
            IsConnected = true;
            return true;
        }

        public virtual void Disconnect()
        {
            // The flag is cleared before Close, so IsConnected is false even if Close throws.
            IsConnected = false;
            if (!IsVirtualMode && Connection != null)
                Connection.Close();
        }

        /// <summary>Asks the device for its identity and keeps it in DeviceId (and Name when that is empty).</summary>
        protected internal string GetDeviceId()
        {
            if (!IsVirtualMode)
            {
                // DeviceId has a private setter and is assigned only here, so in virtual mode it
                // stays null.
                DeviceId = ReadDeviceIdentity(Connection);
                if (string.IsNullOrEmpty(Name))
                    Name = DeviceId;
            }
            return DeviceId;
        }

        internal static string ReadDeviceIdentity(HardwareLinkHandler link)
        {
            DeviceDataPacket reply = link.SendCommand(Command(DeviceDataPacket.DeviceCommand.Get, DeviceCommandCodes.Identity),
                CommandRetries, CommandTimeoutMilliseconds);
            // The first data byte is skipped and the rest is decoded as ASCII; a 5-byte reply
            // yields 4 characters. A reply with empty Data makes the count -1, and GetString
            // throws.
            return Encoding.ASCII.GetString(reply.Data, 1, reply.Data.Length - 1);
        }

        public void LockDevice()
        {
            if (!IsVirtualMode)
                Connection.SendCommand(Command(DeviceDataPacket.DeviceCommand.VendorSpecific, DeviceCommandCodes.Lock),
                    CommandRetries, CommandTimeoutMilliseconds);
            // The flag is set only after SendCommand returns, so if the send throws,
            // IsDeviceLocked keeps its old value.
            IsDeviceLocked = true;
        }

        public void UnlockDevice()
        {
            if (!IsVirtualMode)
                Connection.SendCommand(Command(DeviceDataPacket.DeviceCommand.VendorSpecific, DeviceCommandCodes.Unlock),
                    CommandRetries, CommandTimeoutMilliseconds);
            IsDeviceLocked = false;
        }

        /// <summary>Sets the device clock to the computer's.</summary>
        public virtual void SetDeviceTime()
        {
            // Uses local time, not UTC.
            SetDeviceTime(DateTime.Now);
        }

        protected void SetDeviceTime(DateTime time)
        {
            if (IsVirtualMode)
                return;
            // The year goes as two bytes, high then low; for example 1000 (0x03E8) is sent as 0x03
            // then 0xE8. Month through second are one byte each, so seven payload bytes follow the
            // command code.
            Connection.SendCommand(Command(DeviceDataPacket.DeviceCommand.Set, DeviceCommandCodes.DeviceTime,
                (byte)(time.Year >> 8), (byte)time.Year, (byte)time.Month, (byte)time.Day,
                (byte)time.Hour, (byte)time.Minute, (byte)time.Second),
                CommandRetries, CommandTimeoutMilliseconds);
        }

        protected virtual void OnCommuncationError(CommunicationErrorArgs args)
        {
            CommunicationError?.Invoke(this, args);
        }

        protected virtual void OnSignalBufferOverflow(SignalDataEventArgs args)
        {
            SignalBufferOverflow?.Invoke(this, args);
        }

        private static DeviceDataPacket Command(DeviceDataPacket.DeviceCommand command, params byte[] data)
        {
            // Through params, Data[0] is the command code and any further bytes are its payload.
            return new DeviceDataPacket { Command = command, Data = data };
        }
    }
}
