/*
 * Maps a per-subscription record holding a price name and a two-decimal Price, keyed by
 * SubscriptionId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("SubscriptionId", Name = "IXP_EcSubscriptionsPriceData", IsUnique = true)]
[Table("EcSubscriptionsPriceData")]
public partial class EcSubscriptionsPriceDataEntity
{
    /// <summary>
    /// Unlike EcSubscriptionsEntity, which is keyed by (UserId, Id), this key has no UserId part.
    /// The class also declares a named unique index on this key column.
    /// </summary>
    [Key]
    public int SubscriptionId { get; set; }

    [StringLength(256)]
    public string? Name { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? Price { get; set; }
}
