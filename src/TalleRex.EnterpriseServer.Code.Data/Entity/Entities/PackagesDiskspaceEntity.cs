/*
 * Stores disk space in PackagesDiskspace as one long value per package and resource group, with
 * required links to both.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// Unlike PackagesBandwidthEntity, the key has no date, so each package and group pair can hold
  /// only one row.
  /// </summary>
  [PrimaryKey(nameof(PackageID), nameof(GroupID))]
  [Table("PackagesDiskspace")]
  public class PackagesDiskspaceEntity
  {
    
    [Key]
    public int PackageID { get; set; }

    [Key]
    public int GroupID { get; set; }

    public long DiskSpace { get; set; }

    [ForeignKey("GroupID")]
    [InverseProperty("PackagesDiskspace")]
    public virtual ResourceGroupsEntity Group { get; set; }

    [ForeignKey("PackageID")]
    [InverseProperty("PackagesDiskspace")]
    public virtual PackagesEntity Package { get; set; }
  }
}
