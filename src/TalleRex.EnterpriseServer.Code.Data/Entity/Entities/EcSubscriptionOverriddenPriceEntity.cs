/*
 * Maps a price override attached to a subscription, keyed by (UserId, Id). It records who created
 * the override and when, a two-decimal Price and an integer ValueType.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("UserId", "Id")]
[Table("EcSubscriptionOverriddenPrice")]
public partial class EcSubscriptionOverriddenPriceEntity
{
    [Key]
    public int Id { get; set; }

    [Key]
    public int UserId { get; set; }

    public int SubscriptionId { get; set; }

    public int CreatedByUserId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedOn { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal? Price { get; set; }

    public int ValueType { get; set; }

    /// <summary>
    /// Shares UserId with the key, so the override can only target the subscription (UserId,
    /// SubscriptionId) of that same user.
    /// </summary>
    [ForeignKey("UserId, SubscriptionId")]
    [InverseProperty("EcSubscriptionOverriddenPrice")]
    public virtual EcSubscriptionsEntity EcSubscriptions { get; set; } = null!;
}
