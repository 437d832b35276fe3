/*
 * Carries the state of the organization user edit form: identity and addresses, password dates and
 * inputs, exclusion flags, visibility switches for individual controls, and the options applied
 * when disabling a user. It has no logic of its own. Several settings come paired with a Visible
 * or Hide flag that decides whether their control is shown.
 */
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class OrgUserEditModel
    {
        public string UserPrincipalName { get; set; }
        public List<ExchangeEmailAddressUi> EmailAddresses { get; set; }
        public TwoFactorProviderUi TwoFactorProvider { get; set; }
        public string DomainUserName { get; set; }
        public int AccountId { get; set; }
        public string SamAccountName { get; set; }
        public string DisplayName { get; set; }
        public bool IsO365Account { get; set; }
        public string AlternateEmailAddress { get; set; }
        public bool Disabled { get; set; }
        public string DisabledTicketNumber { get; set; }
        public string DisabledReason { get; set; }
        public bool ExcludedFromUiReport { get; set; }
        public bool ExcludeFromMailchimpSync { get; set; }
        public bool AutoRenewPassword { get; set; }
        public bool ExcludeFromUsersWithoutManagerReport { get; set; }
        public ExchangeAccountType AccountType { get; set; }
        public string SubscriberNumber { get; set; }
        public bool UpnSelectorVisible { get; set; }
        public bool EmailAddressSelectorVisible { get; set; }
        public bool SetUpnButtonVisible { get; set; }
        /// <summary>
        /// Each Inherit visibility flag here pairs with the matching Inherit value further down.
        /// </summary>
        public bool InheritPrimaryEmailCheckBoxVisible { get; set; }
        public bool InheritSipCheckBoxVisible { get; set; }
        public bool InheritO365CheckBoxVisible { get; set; }
        public bool Locked { get; set; }
        public bool ResetUserPasswordButtonVisible { get; set; }
        public bool UserMustChangePassword { get; set; }
        public bool PasswordNeverExpires { get; set; }
        public bool ExcludeFromMFACompliance { get; set; }
        /// <summary>
        /// The reason text goes with the MFA compliance exclusion flag above it.
        /// </summary>
        public string ExclusionReasonMFACompliance { get; set; }
        public bool IgnoreOversizedMailboxCondition { get; set; }
        public bool HideIgnoreOversizedMailboxCondition { get; set; }
        /// <summary>
        /// These three dates are non-nullable, so an unset value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime RealPasswordExpirationDateTime { get; set; }
        public DateTime PasswordExpirationDateTime { get; set; }
        public DateTime PasswordSetDateTime { get; set; }
        public bool SavePasswordToVault { get; set; }
        public bool ExcludeFromBlockLegacyAuthentication { get; set; }
        public bool ExcludeFromBlockLegacyAuthenticationVisible { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public bool ExcludeFromUsersWithoutManagerReportVisible { get; set; }
        public bool ExcludeFromMailchimpSyncVisible { get; set; }
        /// <summary>
        /// Password age and expiration date are also held as plain strings alongside the DateTime
        /// fields.
        /// </summary>
        public string PasswordAge { get; set; }
        public string PasswordExpirationDate { get; set; }
        public bool CancelPasswordRequestReminderVisible { get; set; }
        /// <summary>
        /// Marked WriteOnlySecret, as is the confirmation below; nothing in this class checks that
        /// the two match.
        /// </summary>
        [WriteOnlySecret] public string Password { get; set; }
        [WriteOnlySecret] public string PasswordConfirmation { get; set; }
        public int OrgItemId { get; set; }
        /// <summary>
        /// Starts as a new detail model, so it is non-null unless a caller assigns null.
        /// </summary>
        public OrgUserDetailModel OrgUserDetail { get; set; } = new OrgUserDetailModel();

        /// <summary>
        /// The subscriber number control is shown by default, unlike the other visibility flags,
        /// which default to false.
        /// </summary>
        public bool SubscriberNumberVisible { get; set; } = true;
        /// <summary>
        /// Typed as object; readers must know which concrete value was stored.
        /// </summary>
        public object Photo { get; set; }
        public bool InheritPrimaryEmail { get; set; }
        public bool InheritSip { get; set; }
        public bool InheritO365 { get; set; }
        public string Message { get; set; }
        public string TimeProfiling { get; set; }
        public bool BlockingExclude { get; set; }
        public bool IsAdmin { get; set; }
        public bool DisableUser { get; set; }
        /// <summary>
        /// These disable-time actions are nullable, so null stays distinct from an explicit false.
        /// </summary>
        public bool? RemoveAllMobileDevices { get; set; }
        public bool? RemoveAllRules { get; set; }
        public bool? ResetPassword { get; set; }
        public bool? RemoveFromAllGroups { get; set; }
        public bool? HideFromGlobalAddressList { get; set; }
        public bool? RevokeAllSessions { get; set; }
        public bool DoNotDisableUserOnUkgStatusAsync { get; set; }
        public bool UltimateSyncEnabled { get; set; }
        public bool DoNotSuspendThirdPartyLicenses { get; set; }
        public bool ThirdPartyConnectorsEnabled { get; set; }
        public bool IsOnPremiseSyncEnabled { get; set; }
        public bool IsRemoteAdMapped { get; set; }
        public int? PeerId { get; set; }
        public bool EditDisabled { get; set; }
        /// <summary>
        /// The date and state of a scheduled change are both nullable and are set independently
        /// here.
        /// </summary>
        public DateTime? ScheduledStateDate { get; set; }
        public ScheduledUserState? ScheduledState { get; set; }
        public bool OrgMigrationModeEnabled { get; set; }
        /// <summary>
        /// The destination account id is nullable, while the destination org item id defaults to 0
        /// when unset.
        /// </summary>
        public int? MigrationDestinationAccountId { get; set; }
        public int OrgMigrationModeDestinationOrgItemId { get; set; }
    }
}
