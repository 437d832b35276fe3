/*
 * Logs add-on purchases and changes for packages in PackageAddonsHistory. It uses plain id columns
 * and no navigation properties, so the class declares no relationships to packages, add-ons or
 * plans.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("PackageAddonsHistory")]
  public class PackageAddonsHistoryEntity
  {
    
    [Key]
    public int Id { get; set; }

    public int PackageID { get; set; }

    public int PackageAddonID { get; set; }

    public int PlanID { get; set; }

    [StringLength(512)]
    public string AddonName { get; set; }

    public int Quantity { get; set; }

    /// <summary>
    /// PurchaseDate and ModifiedDate use datetime, which accepts years from 1753 onward, so an
    /// unset DateTime.MinValue fails on save.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime PurchaseDate { get; set; }

    [Column(TypeName = "ntext")]
    public string Comments { get; set; }

    public int StatusID { get; set; }

    public bool EcommerceManaged { get; set; }

    public int ActionId { get; set; }

    public bool IsNotificationProcessed { get; set; }

    public int? ModifiedBy { get; set; }

    [StringLength(512)]
    public string ModifiedByFullName { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ModifiedDate { get; set; }

    public string Ticket { get; set; }
  }
}
