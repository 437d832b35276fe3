/*
 * Maps the keyless EcProductPrices_bak table with the first nine scalar columns of
 * EcProductPricesEntity and no navigations. Because it is keyless, EF Core can query its rows but
 * does not track them, so SaveChanges cannot write them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("EcProductPrices_bak")]
public partial class EcProductPrices_bakEntity
{
    /// <summary>
    /// Nothing in this model makes PriceId unique here, so several rows may share a value.
    /// </summary>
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
}
