namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeActiveSyncPolicy
{
    public bool AllowNonProvisionableDevices { get; set; }
    public bool AllowSimplePassword { get; set; }
    public bool AlphanumericPasswordRequired { get; set; }
    public bool AttachmentsEnabled { get; set; }
    public bool DeviceEncryptionEnabled { get; set; }
    public bool DevicePasswordEnabled { get; set; }
    public int? InactivityLockMin { get; set; }
    public int? MaxAttachmentSizeKB { get; set; }
    public int? MaxPasswordFailedAttempts { get; set; }
    public int? MinPasswordLength { get; set; }
    public int? PasswordExpirationDays { get; set; }
    public int PasswordHistory { get; set; }
    public bool PasswordRecoveryEnabled { get; set; }
    public int? RefreshInterval { get; set; }
    public bool UNCAccessEnabled { get; set; }
    public bool UncAccessEnabled { get; set; }
    public bool WSSAccessEnabled { get; set; }
    public bool WssAccessEnabled { get; set; }
}
