/*
 * Holds the general details shown for a deleted user. LicenseRestoreMatchUi describes how one
 * license from that user matches what can be restored. Most details, even IsAzureUser and
 * DeletedOn, are typed as strings rather than bools or dates, so nothing here parses or formats
 * them.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers
{
    public class DeletedUserGeneralModel
    {
        /// <summary>
        /// Starts true, so the subscriber number is visible unless a caller turns it off;
        /// ServiceLevelsIsCollapsed likewise starts true.
        /// </summary>
        public bool SubscriberNumberVisible { get; set; } = true;

        public bool ServiceLevelsIsCollapsed { get; set; } = true;

        public string? AccessToRds { get; set; }

        public bool ServiceLevelsVisible { get; set; }

        public string? DisplayName { get; set; }

        public string? Notes { get; set; }

        public string? UserDomainName { get; set; }

        public string? SubscriberNumber { get; set; }

        public string? UserPrincipalName { get; set; }

        /// <summary>
        /// A separate flag from ServiceLevelsVisible; the two are set independently.
        /// </summary>
        public bool ServiceLevelVisible { get; set; }

        public string? ServiceLevelName { get; set; }

        public string? ServiceLevelToolTip { get; set; }

        public bool VipChecked { get; set; }

        public string? DeletedBy { get; set; }

        public string? DeletedOn { get; set; }

        public string? IsAzureUser { get; set; }

        public string? KindOfLicenses { get; set; }

        public string? Location { get; set; }

        public string? EmailAliases { get; set; }

        public string? EnableEmailSecurity { get; set; }

        public string? EnableEmailProtectionReport { get; set; }

        public string? EmailSignature { get; set; }

        public string? GroupsAndDistributionLists { get; set; }

        public string? HavePersonalFolderWithInformation { get; set; }

        public string? AccessToCloudFolder { get; set; }
    }
    public class LicenseRestoreMatchUi
    {
        public string? CapturedName { get; set; }
        public string? OfferId { get; set; }
        public string? DisplayName { get; set; }
        public bool Matched { get; set; }
        public int QuotaAllocatedValue { get; set; }
        public int QuotaUsedValue { get; set; }
        /// <summary>
        /// Stored, not computed: with QuotaAllocatedValue 5 and QuotaUsedValue 5 this stays false
        /// unless whoever fills the object sets it.
        /// </summary>
        public bool QuotaExhausted { get; set; }
        public bool RequiresBillableSeat { get; set; }
    }
}
