namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The state of one Windows update ring on a device, with its failed settings joined by "; ".
/// </summary>
public class DeviceUpdateRingState
{
    public string RingId { get; set; }
    public string RingName { get; set; }
    public DeviceUpdateRingApplyState State { get; set; }
    public string SettingErrors { get; set; }
}
