/*
 * Maps one quota value per package and quota in PackageQuotas, with required links to both
 * PackagesEntity and QuotasEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  /// <summary>
  /// The composite key allows one row per PackageID and QuotaID pair, and the QuotaID index serves
  /// lookups by quota.
  /// </summary>
  [PrimaryKey(nameof(PackageID), nameof(QuotaID))]
  [Index(nameof(PackageID), Name = "IX_PackageQuotas_PackageID")]
  [Index(nameof(QuotaID), Name = "IX_PackageQuotas_QuotaID")]
  [Table("PackageQuotas")]
  public class PackageQuotasEntity
  {


    [Key]
    public int PackageID { get; set; }

    [Key]
    public int QuotaID { get; set; }

    public int QuotaValue { get; set; }

    [ForeignKey("PackageID")]
    [InverseProperty("PackageQuotas")]
    public virtual PackagesEntity Package { get; set; }

    [ForeignKey("QuotaID")]
    [InverseProperty("PackageQuotas")]
    public virtual QuotasEntity Quota { get; set; }
  }
}
