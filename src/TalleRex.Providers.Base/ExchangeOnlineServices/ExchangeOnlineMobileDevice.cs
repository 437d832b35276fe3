using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A mobile device partnered with an Exchange Online mailbox (Get-MobileDevice with its statistics);
/// missing times are DateTime.MinValue.
/// </summary>
public class ExchangeOnlineMobileDevice
{
    public string Id { get; set; }
    public ExchangeOnlineMobileDeviceStatus Status { get; set; }
    public DateTime FirstSyncTime { get; set; }
    public DateTime LastPolicyUpdateTime { get; set; }
    public DateTime LastSyncAttemptTime { get; set; }
    public DateTime LastSuccessSync { get; set; }
    public string DeviceType { get; set; }
    public string DeviceID { get; set; }
    public string DeviceUserAgent { get; set; }
    public DateTime DeviceWipeSentTime { get; set; }
    public DateTime DeviceWipeRequestTime { get; set; }
    public DateTime DeviceWipeAckTime { get; set; }
    public int LastPingHeartbeat { get; set; }
    public string RecoveryPassword { get; set; }
    public string DeviceModel { get; set; }
    public string DeviceIMEI { get; set; }
    public string DeviceFriendlyName { get; set; }
    public string DeviceOS { get; set; }
    public string DeviceOSLanguage { get; set; }
    public string DevicePhoneNumber { get; set; }
}
