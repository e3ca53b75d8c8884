/*
 * Lists device status fields as consecutive integer codes, RSSI at zero through ErrorCode.
 */
namespace RaldaRex.Devices.BioRadio
{
    internal enum BioRadioStatusCode
    {
        RSSI = 0,
        SDCardRemain,
        BatteryVoltage,
        BatteryCurrent,
        BatteryChargeState,
        DCDCTemperature,
        AmbientTemperature,
        ErrorCode
    }
}
