namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
/// <summary>
/// NoInfo is 0, so an unset status reads as NoInfo, not No.
/// </summary>
public enum WsusServerStatus
{
        NoInfo,
        No,
        WsusServerNotInstalled,
        Yes,
        /// <summary>The names the device list's status check uses (DevicesService.DeviceRows), on the values above.</summary>
        Unknown = NoInfo,
        WsusDisabled = WsusServerNotInstalled,
        WsusEnabledWithEmptyValue = No,
        Success = Yes,
}
