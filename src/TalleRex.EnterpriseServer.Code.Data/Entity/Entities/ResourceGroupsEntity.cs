using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ResourceGroups")]
public class ResourceGroupsEntity
{
    [Key]
    public int GroupID { get; set; }

    [StringLength(100)]
    public string GroupName { get; set; } = null!;

    public int GroupOrder { get; set; }

    [StringLength(1000)]
    public string? GroupController { get; set; }

    public bool ShowGroup { get; set; }

    [InverseProperty("Group")]
    public virtual ICollection<PackageResourcesEntity> PackageResources { get; set; } = new List<PackageResourcesEntity>();

    [InverseProperty("Group")]
    public virtual ICollection<PackagesBandwidthEntity> PackagesBandwidth { get; set; } = new List<PackagesBandwidthEntity>();

    [InverseProperty("Group")]
    public virtual ICollection<PackagesDiskspaceEntity> PackagesDiskspace { get; set; } = new List<PackagesDiskspaceEntity>();

    [InverseProperty("Group")]
    public virtual ICollection<StorageSpaceLevelResourceGroupsEntity> StorageSpaceLevelResourceGroups { get; set; } = new List<StorageSpaceLevelResourceGroupsEntity>();

    [InverseProperty("Group")]
    public virtual ICollection<VirtualGroupsEntity> VirtualGroups { get; set; } = new List<VirtualGroupsEntity>();
}
