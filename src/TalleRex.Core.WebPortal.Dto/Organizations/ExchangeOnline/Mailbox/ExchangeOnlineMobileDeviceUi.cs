using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A mobile device syncing with an online mailbox (ActiveSync): identity, sync times, wipe state and access.
/// </summary>
public class ExchangeOnlineMobileDeviceUi
{
    public string Id { get; set; }
    public string DeviceId { get; set; }
    public string DeviceFriendlyName { get; set; }
    public string DeviceType { get; set; }
    public string DeviceModel { get; set; }
    public string DeviceIMEI { get; set; }
    public string DeviceOS { get; set; }
    public string DeviceOSLanguage { get; set; }
    public string DeviceUserAgent { get; set; }
    public DateTime? FirstSyncTime { get; set; }
    public DateTime? LastSuccessSync { get; set; }
    public DateTime? LastSyncAttemptTime { get; set; }
    public DateTime? LastPolicyUpdateTime { get; set; }
    public int LastPingHeartbeat { get; set; }
    public DateTime? DeviceWipeRequestTime { get; set; }
    public DateTime? DeviceWipeAckTime { get; set; }
    public string RecoveryPassword { get; set; }
    public ExchangeOnlineMobileDeviceStatusUi Status { get; set; }
    public string PhoneNumber { get; set; }
    public string PhoneNumberHtml { get; set; }
    public string PinccodingResult { get; set; }
    public string DevicesAccessState { get; set; }
    public string DevicesAccessStateReason { get; set; }
    public bool Blocked { get; set; }
}
