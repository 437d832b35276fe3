/*
 * Records which resource groups a package includes in PackageResources, one row per package and
 * group, with two flags for disk space and bandwidth calculation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// Both key columns are also required foreign keys, to ResourceGroupsEntity and PackagesEntity,
  /// and each has its own index.
  /// </summary>
  [PrimaryKey(nameof(PackageID), nameof(GroupID))]
  [Index(nameof(GroupID), Name = "IX_PackageResources_GroupID")]
  [Index(nameof(PackageID), Name = "IX_PackageResources_PackageID")]
  [Table("PackageResources")]
  public class PackageResourcesEntity
  {


    [Key]
    public int PackageID { get; set; }

    [Key]
    public int GroupID { get; set; }

    public bool CalculateDiskSpace { get; set; }

    public bool CalculateBandwidth { get; set; }

    [ForeignKey("GroupID")]
    [InverseProperty("PackageResources")]
    public virtual ResourceGroupsEntity Group { get; set; }

    [ForeignKey("PackageID")]
    [InverseProperty("PackageResources")]
    public virtual PackagesEntity Package { get; set; }
  }
}
