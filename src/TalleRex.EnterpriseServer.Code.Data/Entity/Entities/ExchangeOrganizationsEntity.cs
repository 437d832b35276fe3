/*
 * Maps an ExchangeOrganizations row, the organization-level record that shares its ItemID key with
 * a service item. Its main role is to be the principal end of many one-to-many relationships. Each
 * collection is matched by InverseProperty to a navigation on the dependent entity, named either
 * Item or OrgItem depending on that entity. The constructor creates every collection as an empty
 * list, so code that builds a new organization can add children before saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// OrganizationID must be unique across rows. Inserting a second organization with the same
    /// identifier fails with a unique-index violation on IX_ExchangeOrganizations_UniqueOrg.
    /// </summary>
    [Index(nameof(OrganizationID), Name = "IX_ExchangeOrganizations_UniqueOrg", IsUnique = true)]
    [Table("ExchangeOrganizations")]
    public class ExchangeOrganizationsEntity
    {
        /// <summary>
        /// All 34 collection navigations are set to empty lists here. Code can therefore call Add
        /// on a freshly constructed entity without a null check. When EF Core later loads the
        /// entity, it fills these same collections instead of leaving them null.
        /// </summary>
        public ExchangeOrganizationsEntity()
        {
            AzureApplicationConsentScanState = new List<AzureApplicationConsentScanStateEntity>();
            AzureApplicationTenantLink = new List<AzureApplicationTenantLinkEntity>();
            AzureDefenderMachine = new List<AzureDefenderMachineEntity>();
            AzureDefenderMachineRecommendation = new List<AzureDefenderMachineRecommendationEntity>();
            AzureDefenderMachineVulnerability = new List<AzureDefenderMachineVulnerabilityEntity>();
            AzureDefenderRecommendationVulnerabilities = new List<AzureDefenderRecommendationVulnerabilitiesEntity>();
            ConnectWiseDomainDkimSignature = new List<ConnectWiseDomainDkimSignatureEntity>();
            ConnectWiseEmailSecurityAlert = new List<ConnectWiseEmailSecurityAlertEntity>();
            ConnectWiseExpiringAppleCertificate = new List<ConnectWiseExpiringAppleCertificateEntity>();
            ConnectWiseExpiringAppleVppToken = new List<ConnectWiseExpiringAppleVppTokenEntity>();
            ConnectWiseGlobalAdminWithoutMfa = new List<ConnectWiseGlobalAdminWithoutMfaEntity>();
            ConnectWiseIncident = new List<ConnectWiseIncidentEntity>();
            ConnectWiseIntuneSetting = new List<ConnectWiseIntuneSettingEntity>();
            ConnectWiseMissingO365UserTicket = new List<ConnectWiseMissingO365UserTicketEntity>();
            ConnectWiseOrganizationLocation = new List<ConnectWiseOrganizationLocationEntity>();
            ConnectWiseOversizedMailbox = new List<ConnectWiseOversizedMailboxEntity>();
            ConnectWiseRiskDetectionTickets = new List<ConnectWiseRiskDetectionTicketsEntity>();
            ConnectWiseRiskySignIn = new List<ConnectWiseRiskySignInEntity>();
            ConnectWiseRiskyUser = new List<ConnectWiseRiskyUserEntity>();
            ConnectWiseSecurityComplianceBaselinePolicyTicket = new List<ConnectWiseSecurityComplianceBaselinePolicyTicketEntity>();
            ConnectWiseSecurityRecommendation = new List<ConnectWiseSecurityRecommendationEntity>();
            ExchangeMailboxPlans = new List<ExchangeMailboxPlansEntity>();
            IntuneAgentlessDeviceProfile = new List<IntuneAgentlessDeviceProfileEntity>();
            IntuneApps = new List<IntuneAppsEntity>();
            IntuneAppsOrgs = new List<IntuneAppsOrgsEntity>();
            ManageEngineSdpConnectWiseTicket = new List<ManageEngineSdpConnectWiseTicketEntity>();
            MailboxLicenseOpportunities = new List<MailboxLicenseOpportunitiesEntity>();
            O365SubscriptionOpportunities = new List<O365SubscriptionOpportunitiesEntity>();
            SecurityComplianceBaselinePolicySettingState = new List<SecurityComplianceBaselinePolicySettingStateEntity>();
            SecurityComplianceDataColumnValue = new List<SecurityComplianceDataColumnValueEntity>();
            SecurityComplianceDataColumnValueHistory = new List<SecurityComplianceDataColumnValueHistoryEntity>();
            SharepointOnlineOneDriveShortcuts = new List<SharepointOnlineOneDriveShortcutsEntity>();
            SkypeForBusinessUserPlans = new List<SkypeForBusinessUserPlansEntity>();
            WindowsAutopilotTemplate = new List<WindowsAutopilotTemplateEntity>();
        }

        /// <summary>
        /// ItemID is both the primary key and the foreign key to ServiceItemsEntity. This makes the
        /// relationship one-to-one with a shared key: an organization row's ItemID must already
        /// exist as a service item's ID, and it cannot be database-generated on its own.
        /// </summary>
        [Key]
        public int ItemID { get; set; }
        /// <summary>
        /// OrganizationID is capped at 128 characters. It is also the column behind the unique
        /// index above.
        /// </summary>
        [StringLength(128)]
        public string OrganizationID { get; set; }
        /// <summary>
        /// These plan IDs are nullable and have no navigation properties in this class. Nothing
        /// here enforces that they point at existing plan rows, and null means no default plan is
        /// set.
        /// </summary>
        public int? ExchangeMailboxPlanID { get; set; }
        public int? SkypeForBusinessUserPlanID { get; set; }
        /// <summary>
        /// TeamsUserPlanId uses a lowercase "d" unlike the other two plan IDs. The column name
        /// follows the property, so renaming it would change the mapped column.
        /// </summary>
        public int? TeamsUserPlanId { get; set; }

        /// <summary>
        /// This one-to-one link back to ServiceItemsEntity pairs with that entity's
        /// ExchangeOrganizations navigation. EF Core uses the two InverseProperty attributes to
        /// keep them as one relationship.
        /// </summary>
        [ForeignKey("ItemID")]
        [InverseProperty("ExchangeOrganizations")]
        public virtual ServiceItemsEntity Item { get; set; }
        /// <summary>
        /// The InverseProperty string must match the navigation name on the dependent type. Here
        /// AzureApplicationConsentScanStateEntity.Item points back to this organization, so
        /// renaming that navigation without updating this string breaks the mapping.
        /// </summary>
        [InverseProperty("Item")]
        public virtual ICollection<AzureApplicationConsentScanStateEntity> AzureApplicationConsentScanState { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<AzureApplicationTenantLinkEntity> AzureApplicationTenantLink { get; set; }
        /// <summary>
        /// The Azure Defender, Intune, O365 and mailbox-license opportunity and OneDrive shortcut
        /// entities name their back-reference OrgItem instead of Item. So the InverseProperty
        /// string differs between groups of collections, and a new collection must use whichever
        /// name its dependent actually declares.
        /// </summary>
        [InverseProperty("OrgItem")]
        public virtual ICollection<AzureDefenderMachineEntity> AzureDefenderMachine { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<AzureDefenderMachineRecommendationEntity> AzureDefenderMachineRecommendation { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<AzureDefenderMachineVulnerabilityEntity> AzureDefenderMachineVulnerability { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<AzureDefenderRecommendationVulnerabilitiesEntity> AzureDefenderRecommendationVulnerabilities { get; set; }
        /// <summary>
        /// The ConnectWise collections each hold per-organization records whose dependent
        /// navigation is named Item. With no explicit pairing, EF Core could not tell these from
        /// other relationships the dependents may have to different principals.
        /// </summary>
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseDomainDkimSignatureEntity> ConnectWiseDomainDkimSignature { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseEmailSecurityAlertEntity> ConnectWiseEmailSecurityAlert { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseExpiringAppleCertificateEntity> ConnectWiseExpiringAppleCertificate { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseExpiringAppleVppTokenEntity> ConnectWiseExpiringAppleVppToken { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseGlobalAdminWithoutMfaEntity> ConnectWiseGlobalAdminWithoutMfa { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseIncidentEntity> ConnectWiseIncident { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseIntuneSettingEntity> ConnectWiseIntuneSetting { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseMissingO365UserTicketEntity> ConnectWiseMissingO365UserTicket { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseOrganizationLocationEntity> ConnectWiseOrganizationLocation { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseOversizedMailboxEntity> ConnectWiseOversizedMailbox { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseRiskDetectionTicketsEntity> ConnectWiseRiskDetectionTickets { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseRiskySignInEntity> ConnectWiseRiskySignIn { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseRiskyUserEntity> ConnectWiseRiskyUser { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseSecurityComplianceBaselinePolicyTicketEntity> ConnectWiseSecurityComplianceBaselinePolicyTicket { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ConnectWiseSecurityRecommendationEntity> ConnectWiseSecurityRecommendation { get; set; }
        /// <summary>
        /// ExchangeMailboxPlans holds the plans owned by this organization. ExchangeMailboxPlanID
        /// above is a separate nullable scalar and is not linked to this collection by any mapping
        /// here.
        /// </summary>
        [InverseProperty("Item")]
        public virtual ICollection<ExchangeMailboxPlansEntity> ExchangeMailboxPlans { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<IntuneAgentlessDeviceProfileEntity> IntuneAgentlessDeviceProfile { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<IntuneAppsEntity> IntuneApps { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<ManageEngineSdpConnectWiseTicketEntity> ManageEngineSdpConnectWiseTicket { get; set; }
        /// <summary>
        /// These two collections are declared in a different order from their constructor
        /// initializers. That has no effect, because each is matched by name.
        /// </summary>
        [InverseProperty("OrgItem")]
        public virtual ICollection<O365SubscriptionOpportunitiesEntity> O365SubscriptionOpportunities { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<MailboxLicenseOpportunitiesEntity> MailboxLicenseOpportunities { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<SecurityComplianceBaselinePolicySettingStateEntity> SecurityComplianceBaselinePolicySettingState { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<SecurityComplianceDataColumnValueEntity> SecurityComplianceDataColumnValue { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<SecurityComplianceDataColumnValueHistoryEntity> SecurityComplianceDataColumnValueHistory { get; set; }
        [InverseProperty("OrgItem")]
        public virtual ICollection<SharepointOnlineOneDriveShortcutsEntity> SharepointOnlineOneDriveShortcuts { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<SkypeForBusinessUserPlansEntity> SkypeForBusinessUserPlans { get; set; }
        [InverseProperty("Item")]
        public virtual ICollection<WindowsAutopilotTemplateEntity> WindowsAutopilotTemplate { get; set; }
    }
}
