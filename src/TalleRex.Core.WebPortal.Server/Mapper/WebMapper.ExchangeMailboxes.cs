/*
 * Converts between provider-side Exchange models (mailboxes, out-of-office settings, mobile
 * devices, statistics, send connectors, ActiveSync policies, rule classifications, protection
 * reports) and the web portal DTOs, as one part of the static WebMapper class. Each method is a
 * stateless function that builds a new target object from the source's properties, so there is no
 * shared state and no required call order. Every method that takes an object returns null when
 * given null. Enum values cross by numeric cast, while lists, nullable numbers and times go
 * through other WebMapper helpers.
 */
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Fills only the mail-flow part of ExchangeMailbox: forwarding, send-on-behalf,
        /// accept/reject lists and sender authentication. Every other mailbox property keeps its
        /// type default, so the result must not be treated as a complete mailbox. The permissions
        /// and settings overloads below fill separate, different subsets.
        /// </summary>
        public  static ExchangeMailbox ToExchangeMailbox(MailboxMailFlowUi source)
        {
            // A null DTO maps to a null model rather than an empty one, so callers must check the
            // result before using it.
            if (source == null)
                return null;

            return new ExchangeMailbox
            {
                EnableForwarding = source.EnableForwarding,
                ForwardingAccount = ToExchangeAccount(source.ForwardingAccount),
                DoNotDeleteOnForward = source.DoNotDeleteOnForward,
                SendOnBehalfAccounts = AsAutoMapper78(source.SendOnBehalfAccounts),
                AcceptAccounts = AsAutoMapper78(source.AcceptAccounts),
                RejectAccounts = AsAutoMapper78(source.RejectAccounts),
                RequireSenderAuthentication = source.RequireSenderAuthentication
            };
        }

        /// <summary>
        /// A plain enum cast keeps the underlying number and does not match member names; a source
        /// value of 2 becomes the target member whose value is 2, and a number with no matching
        /// member is still accepted without an exception.
        /// </summary>
        public static  MailboxOutOfOfficeState ToMailboxOutOfOfficeState(ExchangeOOFState source) => (MailboxOutOfOfficeState)source;

        /// <summary>
        /// Reverse of the cast above, with the same number-for-number rule, so a round trip returns
        /// the starting value.
        /// </summary>
        public static  ExchangeOOFState ToExchangeOOFState(MailboxOutOfOfficeState source) => (ExchangeOOFState)source;

        /// <summary>
        /// StartTime and EndTime are assigned directly here, while the reverse method passes them
        /// through DateTimeOrDefault, so the two directions handle the times differently.
        /// </summary>
        public static MailboxOutOfOfficeUi ToMailboxOutOfOfficeUi(ExchangeOOO source)
        {
            if (source == null)
                return null;

            return new MailboxOutOfOfficeUi
            {
                State = ToMailboxOutOfOfficeState(source.State),
                StartTime = source.StartTime,
                EndTime = source.EndTime,
                ExternalMessage = source.ExternalMessage,
                InternalMessage = source.InternalMessage
            };
        }

        /// <summary>
        /// Builds the provider OOO model from the UI form; the state goes through
        /// ToExchangeOOFState so both cast directions stay in this file.
        /// </summary>
        public static ExchangeOOO ToExchangeOOO(MailboxOutOfOfficeUi source)
        {
            if (source == null)
                return null;

            return new ExchangeOOO
            {
                State = ToExchangeOOFState(source.State),
                StartTime = DateTimeOrDefault(source.StartTime),
                EndTime = DateTimeOrDefault(source.EndTime),
                ExternalMessage = source.ExternalMessage,
                InternalMessage = source.InternalMessage
            };
        }

        /// <summary>
        /// Copies every device field one to one and converts only Status, which changes enum type.
        /// </summary>
        public static MobileDeviceUi ToMobileDeviceUi(ExchangeMobileDevice source)
        {
            if (source == null)
                return null;

            return new MobileDeviceUi
            {
                Status = (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi)(source.Status),
                FirstSyncTime = source.FirstSyncTime,
                LastPolicyUpdateTime = source.LastPolicyUpdateTime,
                LastSyncAttemptTime = source.LastSyncAttemptTime,
                LastSuccessSync = source.LastSuccessSync,
                DeviceType = source.DeviceType,
                DeviceID = source.DeviceID,
                DeviceUserAgent = source.DeviceUserAgent,
                DeviceWipeSentTime = source.DeviceWipeSentTime,
                DeviceWipeRequestTime = source.DeviceWipeRequestTime,
                DeviceWipeAckTime = source.DeviceWipeAckTime,
                LastPingHeartbeat = source.LastPingHeartbeat,
                RecoveryPassword = source.RecoveryPassword,
                DeviceModel = source.DeviceModel,
                DeviceIMEI = source.DeviceIMEI,
                DeviceFriendlyName = source.DeviceFriendlyName,
                DeviceOS = source.DeviceOS,
                DeviceOSLanguage = source.DeviceOSLanguage,
                DevicePhoneNumber = source.DevicePhoneNumber,
                Id = source.Id
            };
        }

        /// <summary>
        /// Mirror of ToMobileDeviceUi with the same field list; a field added to one method must be
        /// added to the other, or it will be lost on a round trip.
        /// </summary>
        public static ExchangeMobileDevice ToExchangeMobileDevice(MobileDeviceUi source)
        {
            if (source == null)
                return null;

            return new ExchangeMobileDevice
            {
                Status = (global::TalleRex.Providers.Base.HostedSolution.MobileDeviceStatus)(source.Status),
                FirstSyncTime = source.FirstSyncTime,
                LastPolicyUpdateTime = source.LastPolicyUpdateTime,
                LastSyncAttemptTime = source.LastSyncAttemptTime,
                LastSuccessSync = source.LastSuccessSync,
                DeviceType = source.DeviceType,
                DeviceID = source.DeviceID,
                DeviceUserAgent = source.DeviceUserAgent,
                DeviceWipeSentTime = source.DeviceWipeSentTime,
                DeviceWipeRequestTime = source.DeviceWipeRequestTime,
                DeviceWipeAckTime = source.DeviceWipeAckTime,
                LastPingHeartbeat = source.LastPingHeartbeat,
                RecoveryPassword = source.RecoveryPassword,
                DeviceModel = source.DeviceModel,
                DeviceIMEI = source.DeviceIMEI,
                DeviceFriendlyName = source.DeviceFriendlyName,
                DeviceOS = source.DeviceOS,
                DeviceOSLanguage = source.DeviceOSLanguage,
                DevicePhoneNumber = source.DevicePhoneNumber,
                Id = source.Id
            };
        }

        /// <summary>
        /// Extension method that exposes only four mailbox settings; forwarding, permissions and
        /// every other property of the source are dropped.
        /// </summary>
        public static ExchangeMailboxSettingsUi ToExchangeMailboxSettingsUi(this ExchangeMailbox source)
        {
            if (source == null)
                return null;

            return new ExchangeMailboxSettingsUi
            {
                HideFromAddressBook = source.HideFromAddressBook,
                Disabled = source.Disabled,
                ExchangeGuid = source.ExchangeGuid,
                EnableArchiving = source.EnableArchiving
            };
        }

        /// <summary>
        /// Settings-only overload of ToExchangeMailbox; the result carries just these four
        /// properties, and every other property is left at its default.
        /// </summary>
        public static ExchangeMailbox ToExchangeMailbox(ExchangeMailboxSettingsUi source)
        {
            if (source == null)
                return null;

            return new ExchangeMailbox
            {
                HideFromAddressBook = source.HideFromAddressBook,
                Disabled = source.Disabled,
                EnableArchiving = source.EnableArchiving,
                ExchangeGuid = source.ExchangeGuid
            };
        }

        /// <summary>
        /// Builds the permissions view from five account lists, each converted by AsAutoMapper262.
        /// </summary>
        public static MailboxPermissionsUi ToMailboxPermissionsUi(ExchangeMailbox source)
        {
            if (source == null)
                return null;

            return new MailboxPermissionsUi
            {
                SendAsAccounts = AsAutoMapper262(source.SendAsAccounts),
                FullAccessAccounts = AsAutoMapper262(source.FullAccessAccounts),
                OnBehalfOfAccounts = AsAutoMapper262(source.OnBehalfOfAccounts),
                CalendarAccounts = AsAutoMapper262(source.CalendarAccounts),
                ContactAccounts = AsAutoMapper262(source.ContactAccounts)
            };
        }

        /// <summary>
        /// Permissions-only overload; its result carries just the five account lists and leaves the
        /// forwarding and settings properties at their defaults, so it cannot be merged blindly
        /// with the results of the other ToExchangeMailbox overloads.
        /// </summary>
        public static ExchangeMailbox ToExchangeMailbox(MailboxPermissionsUi source)
        {
            if (source == null)
                return null;

            return new ExchangeMailbox
            {
                SendAsAccounts = AsAutoMapper78(source.SendAsAccounts),
                FullAccessAccounts = AsAutoMapper78(source.FullAccessAccounts),
                OnBehalfOfAccounts = AsAutoMapper78(source.OnBehalfOfAccounts),
                CalendarAccounts = AsAutoMapper78(source.CalendarAccounts),
                ContactAccounts = AsAutoMapper78(source.ContactAccounts)
            };
        }

        /// <summary>
        /// Extension method that copies the six size figures unchanged, with no unit conversion, so
        /// the UI shows the same numbers the provider reported.
        /// </summary>
        public static ExchangeMailboxStatsUi ToExchangeMailboxStatsUi(this ExchangeMailboxStatistics source)
        {
            if (source == null)
                return null;

            return new ExchangeMailboxStatsUi
            {
                TotalSize = source.TotalSize,
                MaxSize = source.MaxSize,
                LitigationHoldTotalSize = source.LitigationHoldTotalSize,
                PurgesTotalSize = source.PurgesTotalSize,
                LitigationHoldMaxSize = source.LitigationHoldMaxSize,
                ArchivingTotalSize = source.ArchivingTotalSize
            };
        }

        /// <summary>
        /// Exact mirror of the statistics mapping above, copying the same six fields.
        /// </summary>
        public static ExchangeMailboxStatistics ToExchangeMailboxStatistics(ExchangeMailboxStatsUi source)
        {
            if (source == null)
                return null;

            return new ExchangeMailboxStatistics
            {
                TotalSize = source.TotalSize,
                MaxSize = source.MaxSize,
                LitigationHoldTotalSize = source.LitigationHoldTotalSize,
                PurgesTotalSize = source.PurgesTotalSize,
                LitigationHoldMaxSize = source.LitigationHoldMaxSize,
                ArchivingTotalSize = source.ArchivingTotalSize
            };
        }

        /// <summary>
        /// Copies only the identity and display name of a rule message classification.
        /// </summary>
        public static MailboxrRuleMessageClassificationUi ToMailboxrRuleMessageClassificationUi(MailboxrRuleMessageClassification source)
        {
            if (source == null)
                return null;

            return new MailboxrRuleMessageClassificationUi
            {
                Identity = source.Identity,
                DisplayName = source.DisplayName
            };
        }

        /// <summary>
        /// Reverse of the mapping above, copying the same two fields.
        /// </summary>
        public static MailboxrRuleMessageClassification ToMailboxrRuleMessageClassification(MailboxrRuleMessageClassificationUi source)
        {
            if (source == null)
                return null;

            return new MailboxrRuleMessageClassification
            {
                Identity = source.Identity,
                DisplayName = source.DisplayName
            };
        }

        /// <summary>
        /// A second source type maps to the same UI classification DTO, so classifications from
        /// either source reach the portal in one shape; this one is an extension method, the other
        /// is not.
        /// </summary>
        public static MailboxrRuleMessageClassificationUi ToMailboxrRuleMessageClassificationUi(this ExchangeOnlineMailboxRuleMessageClassification source)
        {
            if (source == null)
                return null;

            return new MailboxrRuleMessageClassificationUi
            {
                Identity = source.Identity,
                DisplayName = source.DisplayName
            };
        }

        /// <summary>
        /// Flattens an ExchangeAccount into a grid row; several row properties are renamed here, so
        /// the row names do not always match the account names.
        /// </summary>
        public static MailboxRow ToMailboxRow(ExchangeAccount source)
        {
            if (source == null)
                return null;

            return new MailboxRow
            {
                AccountId = source.AccountId,
                OrganizationLocationId = IntOrDefault(source.OrganizationLocationId),
                DisplayName = source.DisplayName,
                UserPrincipalName = source.UserPrincipalName,
                PrimaryEmailAddress = source.PrimaryEmailAddress,
                ArchiveEnabled = source.EnableArchiving,
                ForwardingEnabled = source.ForwardingEnabled,
                EmailSecurityEnabled = source.Security,
                LitigationHoldEnabled = source.AllowLitigationHold,
                DailyJournalEmailEnabled = source.DailyJournalEmailEnabled,
                AccountStatus = (global::TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountStatusUi)(source.AccountStatus),
                IsO365Account = source.IsO365Account,
                IsO365PasswordSynced = source.IsO365PasswordSynced,
                O365WrongAccount = source.O365WrongAccount,
                LevelId = source.LevelId,
                MailboxPlan = source.MailboxPlan,
                Disabled = source.Disabled,
                Locked = source.Locked,
                AllowLitigationHold = source.AllowLitigationHold,
                MailboxDeleted = source.MailboxDeleted,
                IsVip = source.IsVIP,
                JournalingRuleId = source.JournalingRuleId
            };
        }

        /// <summary>
        /// AddressSpaces and SmartHosts are converted by AsAutoMapper716 here and by
        /// AsAutoMapper724 in the reverse method.
        /// </summary>
        public static ExchangeSendConnectorUi ToExchangeSendConnectorUi(ExchangeSendConnector source)
        {
            if (source == null)
                return null;

            return new ExchangeSendConnectorUi
            {
                DisplayName = source.DisplayName,
                Enabled = source.Enabled,
                MaxMessageSize = source.MaxMessageSize,
                AddressSpaces = AsAutoMapper716(source.AddressSpaces),
                SmartHosts = AsAutoMapper716(source.SmartHosts),
                SmartHostAuthMechanism = (AuthMechanismsUi)source.SmartHostAuthMechanism,
                RequireTLS = source.RequireTLS,
                Username = source.Username,
                Password = source.Password,
                Port = source.Port
            };
        }

        /// <summary>
        /// Rebuilds the provider connector from the UI form, with the list and auth-mechanism
        /// conversions in the opposite direction to ToExchangeSendConnectorUi.
        /// </summary>
        public static ExchangeSendConnector ToExchangeSendConnector(ExchangeSendConnectorUi source)
        {
            if (source == null)
                return null;

            return new ExchangeSendConnector
            {
                DisplayName = source.DisplayName,
                Enabled = source.Enabled,
                MaxMessageSize = source.MaxMessageSize,
                AddressSpaces = AsAutoMapper724(source.AddressSpaces),
                SmartHosts = AsAutoMapper724(source.SmartHosts),
                SmartHostAuthMechanism = AsAutoMapper123(source.SmartHostAuthMechanism),
                RequireTLS = source.RequireTLS,
                Username = source.Username,
                Password = source.Password,
                Port = source.Port
            };
        }

        /// <summary>
        /// Extension method that copies all sixteen policy values into the UI DTO; the only changes
        /// are the UNC and WSS names, which become UncAccessEnabled and WssAccessEnabled.
        /// </summary>
        public static ActiveSyncMailboxPolicyUi ToActiveSyncMailboxPolicyUi(this ExchangeActiveSyncPolicy source)
        {
            if (source == null)
                return null;

            return new ActiveSyncMailboxPolicyUi
            {
                RefreshInterval = source.RefreshInterval,
                AllowNonProvisionableDevices = source.AllowNonProvisionableDevices,
                AttachmentsEnabled = source.AttachmentsEnabled,
                MaxAttachmentSizeKB = source.MaxAttachmentSizeKB,
                UncAccessEnabled = source.UNCAccessEnabled,
                WssAccessEnabled = source.WSSAccessEnabled,
                DevicePasswordEnabled = source.DevicePasswordEnabled,
                AlphanumericPasswordRequired = source.AlphanumericPasswordRequired,
                PasswordRecoveryEnabled = source.PasswordRecoveryEnabled,
                DeviceEncryptionEnabled = source.DeviceEncryptionEnabled,
                AllowSimplePassword = source.AllowSimplePassword,
                MaxPasswordFailedAttempts = source.MaxPasswordFailedAttempts,
                MinPasswordLength = source.MinPasswordLength,
                InactivityLockMin = source.InactivityLockMin,
                PasswordExpirationDays = source.PasswordExpirationDays,
                PasswordHistory = source.PasswordHistory
            };
        }

        /// <summary>
        /// On the way back, the numeric settings pass through IntOrDefault while the flags and
        /// PasswordHistory are copied directly, so unset numbers on the UI form become whatever
        /// IntOrDefault returns.
        /// </summary>
        public static ExchangeActiveSyncPolicy ToExchangeActiveSyncPolicy(ActiveSyncMailboxPolicyUi source)
        {
            if (source == null)
                return null;

            return new ExchangeActiveSyncPolicy
            {
                RefreshInterval = IntOrDefault(source.RefreshInterval),
                AllowNonProvisionableDevices = source.AllowNonProvisionableDevices,
                AttachmentsEnabled = source.AttachmentsEnabled,
                MaxAttachmentSizeKB = IntOrDefault(source.MaxAttachmentSizeKB),
                UNCAccessEnabled = source.UncAccessEnabled,
                WSSAccessEnabled = source.WssAccessEnabled,
                DevicePasswordEnabled = source.DevicePasswordEnabled,
                AlphanumericPasswordRequired = source.AlphanumericPasswordRequired,
                PasswordRecoveryEnabled = source.PasswordRecoveryEnabled,
                DeviceEncryptionEnabled = source.DeviceEncryptionEnabled,
                AllowSimplePassword = source.AllowSimplePassword,
                MaxPasswordFailedAttempts = IntOrDefault(source.MaxPasswordFailedAttempts),
                MinPasswordLength = IntOrDefault(source.MinPasswordLength),
                InactivityLockMin = IntOrDefault(source.InactivityLockMin),
                PasswordExpirationDays = IntOrDefault(source.PasswordExpirationDays),
                PasswordHistory = source.PasswordHistory
            };
        }

        /// <summary>
        /// Copies the name, byte sizes and two flags one to one; sizes stay in bytes in both
        /// directions.
        /// </summary>
        public static ExchangeMailboxUsageAndLimitOnlyUi ToExchangeMailboxUsageAndLimitOnlyUi(ExchangeMailboxUsageLimitOnly source)
        {
            if (source == null)
                return null;

            return new ExchangeMailboxUsageAndLimitOnlyUi
            {
                MailboxName = source.MailboxName,
                UsageSizeInBytes = source.UsageSizeInBytes,
                LimitSizeInBytes = source.LimitSizeInBytes,
                LitigationHoldEnabled = source.LitigationHoldEnabled,
                ForwardingEnabled = source.ForwardingEnabled
            };
        }

        /// <summary>
        /// Exact mirror of the usage-and-limit mapping above.
        /// </summary>
        public static ExchangeMailboxUsageLimitOnly ToExchangeMailboxUsageLimitOnly(ExchangeMailboxUsageAndLimitOnlyUi source)
        {
            if (source == null)
                return null;

            return new ExchangeMailboxUsageLimitOnly
            {
                MailboxName = source.MailboxName,
                UsageSizeInBytes = source.UsageSizeInBytes,
                LimitSizeInBytes = source.LimitSizeInBytes,
                LitigationHoldEnabled = source.LitigationHoldEnabled,
                ForwardingEnabled = source.ForwardingEnabled
            };
        }

        /// <summary>
        /// Copies item statistics unchanged; sizes stay in megabytes as the property names show,
        /// and the logon and access times keep their values.
        /// </summary>
        public static ExchangeItemStatisticsUi ToExchangeItemStatisticsUi(ExchangeItemStatistics source)
        {
            if (source == null)
                return null;

            return new ExchangeItemStatisticsUi
            {
                ItemName = source.ItemName,
                TotalItems = source.TotalItems,
                TotalSizeMB = source.TotalSizeMB,
                LastLogon = source.LastLogon,
                LastLogoff = source.LastLogoff,
                LastAccessTime = source.LastAccessTime,
                LastModificationTime = source.LastModificationTime,
                LitigationHoldTotalSizeMb = source.LitigationHoldTotalSizeMb,
                ArchivingTotalSizeMb = source.ArchivingTotalSizeMb
            };
        }

        /// <summary>
        /// Exact mirror of the item statistics mapping above, so a round trip keeps every field.
        /// </summary>
        public static ExchangeItemStatistics ToExchangeItemStatistics(ExchangeItemStatisticsUi source)
        {
            if (source == null)
                return null;

            return new ExchangeItemStatistics
            {
                ItemName = source.ItemName,
                TotalItems = source.TotalItems,
                TotalSizeMB = source.TotalSizeMB,
                LastLogon = source.LastLogon,
                LastLogoff = source.LastLogoff,
                LastAccessTime = source.LastAccessTime,
                LastModificationTime = source.LastModificationTime,
                LitigationHoldTotalSizeMb = source.LitigationHoldTotalSizeMb,
                ArchivingTotalSizeMb = source.ArchivingTotalSizeMb
            };
        }

        /// <summary>
        /// Extension method for report settings; only Frequency is converted, by its own enum
        /// helper, and the other eight fields are copied unchanged.
        /// </summary>
        public static EmailSecurityRecipientProtectionReportUi ToEmailSecurityRecipientProtectionReportUi(this EmailSecurityRecipientProtectionReport source)
        {
            if (source == null)
                return null;

            return new EmailSecurityRecipientProtectionReportUi
            {
                Domain = source.Domain,
                Recipient = source.Recipient,
                Destination = source.Destination,
                Frequency = ToEmailSecurityRecipientProtectionReportFrequencyEnumUi(source.Frequency),
                LanguageCode = source.LanguageCode,
                IncludeExtraSpamTable = source.IncludeExtraSpamTable,
                ReportFormat = source.ReportFormat,
                ReportTemplate = source.ReportTemplate,
                IsEnabled = source.IsEnabled
            };
        }
    }
}
