/*
 * Keeps bandwidth totals in PackagesBandwidth as bytes sent and received per package, resource
 * group and log time, with required links to both the package and the group.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [PrimaryKey(nameof(PackageID), nameof(GroupID), nameof(LogDate))]
  [Table("PackagesBandwidth")]
  public class PackagesBandwidthEntity
  {
    
    [Key]
    public int PackageID { get; set; }

    [Key]
    public int GroupID { get; set; }

    /// <summary>
    /// LogDate is part of the key and uses datetime, which rounds to about 3 ms, so two times that
    /// round to the same value clash as duplicate keys.
    /// </summary>
    [Key]
    [Column(TypeName = "datetime")]
    public DateTime LogDate { get; set; }

    public long BytesSent { get; set; }

    public long BytesReceived { get; set; }

    [ForeignKey("GroupID")]
    [InverseProperty("PackagesBandwidth")]
    public virtual ResourceGroupsEntity Group { get; set; }

    [ForeignKey("PackageID")]
    [InverseProperty("PackagesBandwidth")]
    public virtual PackagesEntity Package { get; set; }
  }
}
