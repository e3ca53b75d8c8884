namespace RaldaRex.Devices.Common
{
    /// <summary>
    /// Sub-command bytes (the first data byte of a command packet) of the device link. The device
    /// answers each command with a packet of the same command whose first data byte is the same
    /// sub-command.
    /// </summary>
    public static class DeviceCommandCodes
    {
        // DeviceCommand.Get and DeviceCommand.Set
        public const byte GlobalBlock = 0x01;
        public const byte ChannelBlock = 0x02;
        public const byte DeviceTime = 0x03;
        // DeviceCommand.Get only
        public const byte Status = 0x04;
        public const byte Identity = 0x05;

        // DeviceCommand.VendorSpecific
        public const byte StreamStart = 0x02;
        public const byte StreamStop = 0x03;
        public const byte Lock = 0x04;
        public const byte Unlock = 0x05;
    }
}
