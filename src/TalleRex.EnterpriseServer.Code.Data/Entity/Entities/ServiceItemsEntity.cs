using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ServiceItems")]
public class ServiceItemsEntity
{
    [Key]
    public int ItemID { get; set; }

    public int? PackageID { get; set; }

    public int? ItemTypeID { get; set; }

    public int? ServiceID { get; set; }

    [StringLength(500)]
    public string? ItemName { get; set; }

    public DateTime? CreatedDate { get; set; }

    [InverseProperty("Item")]
    public virtual ExchangeOrganizationsEntity? ExchangeOrganizations { get; set; }

    [InverseProperty("MailDomain")]
    public virtual ICollection<DomainsEntity> DomainsMailDomain { get; set; } = new List<DomainsEntity>();

    [InverseProperty("WebSite")]
    public virtual ICollection<DomainsEntity> DomainsWebSite { get; set; } = new List<DomainsEntity>();

    [InverseProperty("ZoneItem")]
    public virtual ICollection<DomainsEntity> DomainsZoneItem { get; set; } = new List<DomainsEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ExchangeAccountDailyJournalEmailEnabledEntity> ExchangeAccountDailyJournalEmailEnabled { get; set; } = new List<ExchangeAccountDailyJournalEmailEnabledEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ExchangeAccountsEntity> ExchangeAccounts { get; set; } = new List<ExchangeAccountsEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ExchangeDynamicDistributionGroupEntity> ExchangeDynamicDistributionGroup { get; set; } = new List<ExchangeDynamicDistributionGroupEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ExchangeOrganizationDomainsEntity> ExchangeOrganizationDomains { get; set; } = new List<ExchangeOrganizationDomainsEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ExchangeTransportRuleEntity> ExchangeTransportRule { get; set; } = new List<ExchangeTransportRuleEntity>();

    [InverseProperty("Organization")]
    public virtual ICollection<PendingActiveUserRequestsEntity> PendingActiveUserRequests { get; set; } = new List<PendingActiveUserRequestsEntity>();

    [InverseProperty("OrgItem")]
    public virtual ICollection<PimAuthorizationRequiredItemsEntity> PimAuthorizationRequiredItems { get; set; } = new List<PimAuthorizationRequiredItemsEntity>();

    [InverseProperty("OrgItem")]
    public virtual ICollection<PimEligibleEntraGroupsEntity> PimEligibleEntraGroups { get; set; } = new List<PimEligibleEntraGroupsEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<PrivateIPAddressesEntity> PrivateIPAddresses { get; set; } = new List<PrivateIPAddressesEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<ServiceItemPropertiesEntity> ServiceItemProperties { get; set; } = new List<ServiceItemPropertiesEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; } = new List<StorageSpaceFoldersEntity>();

    [InverseProperty("Website")]
    public virtual ICollection<WebsitesStoppedByCustomerSuspendEntity> WebsitesStoppedByCustomerSuspend { get; set; } = new List<WebsitesStoppedByCustomerSuspendEntity>();

    [InverseProperty("Item")]
    public virtual ICollection<WinAgentSettingsEntity> WinAgentSettings { get; set; } = new List<WinAgentSettingsEntity>();
}
