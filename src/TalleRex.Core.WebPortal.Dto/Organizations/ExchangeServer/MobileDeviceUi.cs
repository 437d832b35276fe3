using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

/// <summary>
/// A mobile device paired with an Exchange Server mailbox: its identity, sync and wipe times, and its
/// status (the pages share the Exchange Online status set, whose Ok and DeviceRequestInProgress decide
/// which of wipe / cancel wipe is offered).
/// </summary>
public class MobileDeviceUi
{
    public string Id { get; set; }
    public ExchangeOnlineMobileDeviceStatusUi Status { get; set; }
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
    public DateTime LastPingHeartbeat { get; set; }
    public string RecoveryPassword { get; set; }
    public string DeviceModel { get; set; }
    public string DeviceIMEI { get; set; }
    public string DeviceFriendlyName { get; set; }
    public string DeviceOS { get; set; }
    public string DeviceOSLanguage { get; set; }
    public string DevicePhoneNumber { get; set; }
}
