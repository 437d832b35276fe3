using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    /// <summary>
    /// A row of the organization user list. It also carries the detail panel fields and the results
    /// of the user's last role check.
    /// </summary>
    public class OrganizationUserUi
    {
        public ExchangeAccountType AccountType { get; set; }

        public bool Disabled { get; set; }

        public string DisabledTicketNumber { get; set; }

        public string DisabledReason { get; set; }


        public int AccountId { get; set; }

        public string AzureObjectId { get; set; }

        public int ItemId { get; set; }

        public string AccountName { get; set; }

        public string DisplayName { get; set; }

        public string PrimaryEmailAddress { get; set; }

        /// <summary>
        /// Defaults to true, so a row built without setting it reads as deletable.
        /// </summary>
        public bool CanBeDeleted { get; set; } = true;

        public bool O365WrongAccount { get; set; }

        public string Locations { get; set; }

        public bool Locked { get; set; }
        
        public bool IsRDSUser { get; set; }

        //Fields which is got from Azure AD during sync
        public string UserPrincipalName { get; set; }
        public int LevelId { get; set; }
        public bool IsVIP { get; set; }
        public bool IsExistFolder { get; set; }
        public bool IsO365Account { get; set; }
        public bool IsO365PasswordSynced { get; set; }
        /// <summary>
        /// Null means no location id is set. Locations above is a separate string.
        /// </summary>
        public int? OrganizationLocationId { get; set; }
        public string OrganizationLocationName { get; set; }
        public bool IsPendingPassword { get; set; }
        public ExchangeAccountStatusUi AccountStatus { get; set; }

        public bool AutoRenewPassword { get; set; }

#region fields for DetailsPanel
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Initials { get; set; }
        public string SamAccountName { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string ExternalEmail { get; set; }
        public string Notes { get; set; }
        public string BusinessPhone { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string Country { get; set; }
        public string JobTitle { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string Office { get; set; }
        public string HomePhone { get; set; }
        public string Extension1 { get; set; }
        public string DirectPhone { get; set; }
        public string Extension2 { get; set; }
        public string Pager { get; set; }
        public string WebPage { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
        public string Custom4 { get; set; }
        public string Custom5 { get; set; }
        public string Custom6 { get; set; }
        public string Custom7 { get; set; }
        public string Custom8 { get; set; }
        public string Custom9 { get; set; }
        public string Custom10 { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// Nests the same type, so each level of managers adds another level. With default options,
        /// System.Text.Json throws on a cycle through Manager.
        /// </summary>
        public OrganizationUserUi Manager { get; set; }

        public int? DeviceProfileOverride { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from false and from 0 for these detail settings.
        /// </summary>
        public bool? IsAdmin { get; set; }
        public bool? IsBotDebugEnabled { get; set; }
        public int? EmailSignatureId { get; set; }

        public int? EmailReplySignatureId { get; set; }
#endregion
        public DateTime? ScheduledStateDate { get; set; }

        public ScheduledUserState? ScheduledState { get; set; }

        /// <summary>
        /// Role keys assigned to the user.
        /// </summary>
        public string[] UserRoleNames { get; set; }

        /// <summary>
        /// Ordered display names for the Role Details column ("inherited from plan", etc.).
        /// Parallel to the normalized keys in <see cref="UserRoleNames"/>.
        /// </summary>
        public string[] UserRoleDetails { get; set; }

        /// <summary>
        /// Issue count of the user's last role check, or null when the user has never been checked —
        /// an issue count and an unchecked user must not render the same way.
        /// </summary>
        public int? UserRolesIssueCount { get; set; }

        /// <summary>
        /// Newest check warnings for this user, so the badge can show
        /// "could not verify" instead of a false-clean checkmark.
        /// </summary>
        public int UserRolesWarningCount { get; set; }

        /// <summary>
        /// Only carried along; none of the derived properties below read it.
        /// </summary>
        public DateTime? UserRolesCheckedDate { get; set; }

        /// <summary>
        /// Newest persisted issues/warnings per user.
        /// </summary>
        public string[] UserRolesIssues { get; set; }

        /// <summary>
        /// The status logic below never reads this array. Only UserRolesWarningCount decides
        /// CouldNotVerify.
        /// </summary>
        public string[] UserRolesWarnings { get; set; }

        /// <summary>
        /// Check outcome of the newest compliance check.
        /// Values: null (never checked), UpToDate, Issues, CouldNotVerify.
        /// </summary>
        public string UserRolesStatus { get; set; }

        /// <summary>
        /// Effective compliance status shared by the badge tooltip and the sort rank: the explicit
        /// check status captured at check time (Issues / UpToDate / CouldNotVerify), or — when a
        /// row was never explicitly checked and carries only a cheap issue-count cache — a derived
        /// status (NotChecked / Issues / CouldNotVerify). Null only for a user with no roles.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string EffectiveUserRolesStatus
        {
            get
            {
                // A null or empty UserRoleNames means nothing to check, so the status is null and
                // the rank falls to 4. This test runs first, so a stored status never shows for a
                // user without roles.
                if (!(UserRoleNames?.Length > 0)) return null;
                // A status stored at check time wins over anything derived from the counts below.
                if (!string.IsNullOrEmpty(UserRolesStatus)) return UserRolesStatus;
                // A null count means never checked. A count of 0 means a clean check, so the two
                // must stay apart.
                if (UserRolesIssueCount == null) return "NotChecked";
                if (UserRolesIssueCount.Value > 0) return "Issues";
                // Issues outrank warnings. For example, 2 issues and 1 warning give Issues, 0 and
                // 1 give CouldNotVerify, and 0 and 0 give UpToDate.
                return UserRolesWarningCount > 0 ? "CouldNotVerify" : "UpToDate";
            }
        }

        /// <summary>
        /// Priority rank for server-side sort: Issues first, then CouldNotVerify, then NotChecked,
        /// then UpToDate, then no roles.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public int UserRolesStatusRank
            => EffectiveUserRolesStatus switch
            {
                "Issues" => 0,
                "CouldNotVerify" => 1,
                "NotChecked" => 2,
                "UpToDate" => 3,
                _ => 4
            };

        /// <summary>
        /// Role keys joined "A, B, C" for plain-text search; empty when the user has no roles.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string UserRolesText
            => UserRoleNames is { Length: > 0 } ? string.Join(", ", UserRoleNames) : string.Empty;
    }
}
