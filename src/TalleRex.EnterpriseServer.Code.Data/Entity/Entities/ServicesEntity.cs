using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Services")]
public class ServicesEntity
{
    [Key]
    public int ServiceID { get; set; }

    public int ServerID { get; set; }

    public int? ProviderID { get; set; }

    [StringLength(50)]
    public string? ServiceName { get; set; }

    public string? Comments { get; set; }

    public int? ServiceQuotaValue { get; set; }

    public int? ClusterID { get; set; }

    [ForeignKey("ClusterID")]
    [InverseProperty("Services")]
    public virtual ClustersEntity? Cluster { get; set; }

    [InverseProperty("Service")]
    public virtual ICollection<DomainRegistrarShoppersEntity> DomainRegistrarShoppers { get; set; } = new List<DomainRegistrarShoppersEntity>();

    [InverseProperty("ClusterService")]
    public virtual ICollection<PackageServicesEntity> PackageServicesClusterService { get; set; } = new List<PackageServicesEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<PackageServicesEntity> PackageServicesService { get; set; } = new List<PackageServicesEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<PbxTenantsEntity> PbxTenants { get; set; } = new List<PbxTenantsEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<ServicePAMShadowGroupEntity> ServicePAMShadowGroup { get; set; } = new List<ServicePAMShadowGroupEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<ServicePropertiesEntity> ServiceProperties { get; set; } = new List<ServicePropertiesEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<StorageVolumesEntity> StorageVolumes { get; set; } = new List<StorageVolumesEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<VirtualServicesEntity> VirtualServices { get; set; } = new List<VirtualServicesEntity>();

    [InverseProperty("Service")]
    public virtual ICollection<VmTemplatesEntity> VmTemplates { get; set; } = new List<VmTemplatesEntity>();
}
