/*
 * Maps one price row of the EcProductPrices table for EF Core, keyed by PriceId, with money
 * columns stored to two decimal places. Each price belongs to a required hosting plan and may also
 * point to a parent plan, a parent price and a set of quantity intervals.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EcProductPrices")]
public partial class EcProductPricesEntity
{
    [Key]
    public int PriceId { get; set; }

    public int PlanId { get; set; }

    [StringLength(256)]
    public string? Name { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? Price { get; set; }

    public int IntervalUnit { get; set; }

    public int Interval { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ArchivedAt { get; set; }

    public int PricingScheme { get; set; }

    public int? ParentPriceId { get; set; }

    public bool Disabled { get; set; }

    public bool Custom { get; set; }

    public int? ParentPlanId { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? PrivateDomainPrice { get; set; }

    /// <summary>
    /// Two separate relationships point at HostingPlansEntity: the required PlanId and the optional
    /// ParentPlanId. InverseProperty tells EF Core which plan collection each one fills.
    /// </summary>
    [ForeignKey("ParentPlanId")]
    [InverseProperty("EcProductPricesParentPlan")]
    public virtual HostingPlansEntity? ParentPlan { get; set; }

    /// <summary>
    /// Self-reference: ParentPriceId points at another row of this same table, and
    /// InverseParentPrice lists the rows that point back at this one.
    /// </summary>
    [ForeignKey("ParentPriceId")]
    [InverseProperty("InverseParentPrice")]
    public virtual EcProductPricesEntity? ParentPrice { get; set; }

    /// <summary>
    /// Required relationship. The null! initializer only silences the nullable warning, so Plan
    /// stays null until it is loaded or assigned.
    /// </summary>
    [ForeignKey("PlanId")]
    [InverseProperty("EcProductPricesPlan")]
    public virtual HostingPlansEntity Plan { get; set; } = null!;

    [InverseProperty("PriceNavigation")]
    public virtual ICollection<EcProductPriceQuantityIntervalsEntity> EcProductPriceQuantityIntervals { get; set; } = new List<EcProductPriceQuantityIntervalsEntity>();

    [InverseProperty("ParentPrice")]
    public virtual ICollection<EcProductPricesEntity> InverseParentPrice { get; set; } = new List<EcProductPricesEntity>();
}
