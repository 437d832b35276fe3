/*
 * Maps an EcProducts row that presents a hosting plan as a product. It holds text fields,
 * two-decimal cost and fee columns and tax category codes, with optional links to a category and
 * an image file.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EcProducts")]
public partial class EcProductsEntity
{
    /// <summary>
    /// PlanId is both the primary key and the foreign key to HostingPlansEntity. A product row
    /// therefore cannot exist without its plan, and no two products share one plan id.
    /// </summary>
    [Key]
    public int PlanId { get; set; }

    public int? ImageId { get; set; }

    [StringLength(256)]
    public string? Name { get; set; }

    public string? Description { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? Cost { get; set; }

    public int? CategoryId { get; set; }

    public string? ProductInfo { get; set; }

    /// <summary>
    /// Nullable bool, so null is a third state distinct from false.
    /// </summary>
    public bool? Popular { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? SetupFee { get; set; }

    [StringLength(15)]
    public string? TaxCategory { get; set; }

    [StringLength(15)]
    public string? TaxCategorySetup { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? DomainTransferFee { get; set; }

    [StringLength(32)]
    public string? ConnectWiseProductId { get; set; }

    public bool HideInMarketplace { get; set; }

    [ForeignKey("CategoryId")]
    [InverseProperty("EcProducts")]
    public virtual EcProductCategoriesEntity? Category { get; set; }

    [ForeignKey("ImageId")]
    [InverseProperty("EcProducts")]
    public virtual FilesEntity? Image { get; set; }

    /// <summary>
    /// Required relationship: when the row is saved, the shared PlanId must match an existing
    /// hosting plan.
    /// </summary>
    [ForeignKey("PlanId")]
    [InverseProperty("EcProducts")]
    public virtual HostingPlansEntity Plan { get; set; } = null!;
}
