using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Packages")]
public class PackagesEntity
{
    [Key]
    public int PackageID { get; set; }

    public int? ParentPackageID { get; set; }

    [StringLength(300)]
    public string? PackageName { get; set; }

    public string? PackageComments { get; set; }

    public int? ServerID { get; set; }

    public int StatusID { get; set; }

    public int? PlanID { get; set; }

    public DateTime? PurchaseDate { get; set; }

    /// <summary>Whether the space keeps its own quotas (PackageQuotas) instead of its plan's.</summary>
    public bool OverrideQuotas { get; set; }

    public DateTime? BandwidthUpdated { get; set; }

    public bool DefaultTopPackage { get; set; }

    public DateTime? StatusIDchangeDate { get; set; }

    public int UserID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("Packages")]
    public virtual UsersEntity User { get; set; } = null!;

    [InverseProperty("Package")]
    public virtual ICollection<ConnectWiseDomainEmailSecurityConfigurationEntity> ConnectWiseDomainEmailSecurityConfiguration { get; set; } = new List<ConnectWiseDomainEmailSecurityConfigurationEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<ConnectWiseDomainIncorrectDnsServersEntity> ConnectWiseDomainIncorrectDnsServers { get; set; } = new List<ConnectWiseDomainIncorrectDnsServersEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<ConnectWiseDomainNonCompliantDmarcRecordsEntity> ConnectWiseDomainNonCompliantDmarcRecords { get; set; } = new List<ConnectWiseDomainNonCompliantDmarcRecordsEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<ConnectWiseDomainRecordsDoesNotExistEntity> ConnectWiseDomainRecordsDoesNotExist { get; set; } = new List<ConnectWiseDomainRecordsDoesNotExistEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<DomainRegistrarDomainsEntity> DomainRegistrarDomains { get; set; } = new List<DomainRegistrarDomainsEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<DomainsEntity> Domains { get; set; } = new List<DomainsEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<EcSubscriptionsEntity> EcSubscriptions { get; set; } = new List<EcSubscriptionsEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PackageQuotasEntity> PackageQuotas { get; set; } = new List<PackageQuotasEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PackageResourcesEntity> PackageResources { get; set; } = new List<PackageResourcesEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PackageServicesEntity> PackageServices { get; set; } = new List<PackageServicesEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PackagesBandwidthEntity> PackagesBandwidth { get; set; } = new List<PackagesBandwidthEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PackagesDiskspaceEntity> PackagesDiskspace { get; set; } = new List<PackagesDiskspaceEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<PbxTenantsEntity> PbxTenants { get; set; } = new List<PbxTenantsEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<VirtualNetworksEntity> VirtualNetworks { get; set; } = new List<VirtualNetworksEntity>();

    [InverseProperty("Package")]
    public virtual ICollection<WebrootSitesEntity> WebrootSites { get; set; } = new List<WebrootSitesEntity>();
}
