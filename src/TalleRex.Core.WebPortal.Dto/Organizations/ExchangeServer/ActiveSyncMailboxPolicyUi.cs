/*
 * Carries the ActiveSync device-policy conditions of a mailbox plan as plain settable properties,
 * with no logic of its own.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for EAS-specific conditions of mailbox plan
    /// </summary>
    public class ActiveSyncMailboxPolicyUi
    {
        /// <summary>
        /// The numeric limits here are nullable, so a model can carry no value at all, while the
        /// bool switches always hold true or false.
        /// </summary>
        public int? RefreshInterval { get; set; }
        public bool AllowNonProvisionableDevices { get; set; }
        public bool AttachmentsEnabled { get; set; }
        public int? MaxAttachmentSizeKB { get; set; }
        public bool UncAccessEnabled { get; set; }
        public bool WssAccessEnabled { get; set; }
        public bool DevicePasswordEnabled { get; set; }
        public bool AlphanumericPasswordRequired { get; set; }
        public bool PasswordRecoveryEnabled { get; set; }
        public bool DeviceEncryptionEnabled { get; set; }
        public bool AllowSimplePassword { get; set; }
        public int? MaxPasswordFailedAttempts { get; set; }
        public int? MinPasswordLength { get; set; }
        public int? InactivityLockMin { get; set; }
        public int? PasswordExpirationDays { get; set; }
        /// <summary>
        /// Unlike the other numeric limits, PasswordHistory is a plain int and reads as zero when
        /// not set.
        /// </summary>
        public int PasswordHistory { get; set; }
    }
}
