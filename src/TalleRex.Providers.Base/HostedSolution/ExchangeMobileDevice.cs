namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMobileDevice
{
    public string DeviceModel { get; set; }
    public string DeviceType { get; set; }
    public DateTime FirstSyncTime { get; set; }
    public string Id { get; set; }
    public DateTime LastSyncAttemptTime { get; set; }
    public MobileDeviceStatus Status { get; set; }
    public DateTime LastPolicyUpdateTime { get; set; }
    public DateTime LastSuccessSync { get; set; }
    public string DeviceID { get; set; }
    public string DeviceUserAgent { get; set; }
    public DateTime DeviceWipeSentTime { get; set; }
    public DateTime DeviceWipeRequestTime { get; set; }
    public DateTime DeviceWipeAckTime { get; set; }
    public DateTime LastPingHeartbeat { get; set; }
    public string RecoveryPassword { get; set; }
    public string DeviceIMEI { get; set; }
    public string DeviceFriendlyName { get; set; }
    public string DeviceOS { get; set; }
    public string DeviceOSLanguage { get; set; }
    public string DevicePhoneNumber { get; set; }
}
