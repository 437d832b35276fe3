/*
 * Maps a billing address stored per subscription, keyed by (UserId, Id). It is tied to its
 * subscription through that same UserId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("UserId", "Id")]
[Table("EcSubscriptionBillingAddresses")]
public partial class EcSubscriptionBillingAddressesEntity
{
    /// <summary>
    /// Part of the composite key, declared in the order UserId, Id. Id alone is not declared
    /// unique.
    /// </summary>
    [Key]
    public int Id { get; set; }

    [Key]
    public int UserId { get; set; }

    public int SubscriptionId { get; set; }

    [StringLength(50)]
    public string? Zip { get; set; }

    [StringLength(50)]
    public string? Country { get; set; }

    [StringLength(50)]
    public string? State { get; set; }

    [StringLength(255)]
    public string? City { get; set; }

    [StringLength(255)]
    public string? Street { get; set; }

    [StringLength(255)]
    public string? Email { get; set; }

    /// <summary>
    /// This foreign key reuses UserId, so an address can only reference a subscription of the same
    /// user. For example, UserId 5 with SubscriptionId 12 targets the EcSubscriptions row whose key
    /// is (5, 12).
    /// </summary>
    [ForeignKey("UserId, SubscriptionId")]
    [InverseProperty("EcSubscriptionBillingAddresses")]
    public virtual EcSubscriptionsEntity EcSubscriptions { get; set; } = null!;
}
