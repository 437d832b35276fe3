/*
 * Maps a subscription row, keyed by (UserId, Id), that ties a user to a price id and optionally to
 * a package or add-on, a payment profile and a parent subscription. It also records creation,
 * billing, cancel and failed-payment dates. Both composite foreign keys reuse UserId, so a linked
 * payment profile or parent subscription must belong to the same user. Invoices, transactions,
 * billing addresses and price overrides hang off it through collections that EF Core fills when
 * they are loaded.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("UserId", "Id")]
[Table("EcSubscriptions")]
public partial class EcSubscriptionsEntity
{
    [Key]
    public int Id { get; set; }

    [Key]
    public int UserId { get; set; }

    public int? PackageId { get; set; }

    public int? PackageAddonId { get; set; }

    public int? ParentId { get; set; }

    public int PriceId { get; set; }

    public int? PaymentProfileId { get; set; }

    /// <summary>
    /// The datetime columns keep roughly 3 ms precision, which is coarser than DateTime, so a value
    /// written here can read back slightly rounded.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? ArchivedAt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedAt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime NextBillingAt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CanceledAt { get; set; }

    public bool CancelAtEndOfPeriod { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? FirstFailedPaymentDate { get; set; }

    [Required]
    public bool? IsNew { get; set; }

    [StringLength(256)]
    public string? CustomerPo { get; set; }

    [ForeignKey("UserId, PaymentProfileId")]
    [InverseProperty("EcSubscriptions")]
    public virtual EcPaymentProfilesEntity? EcPaymentProfiles { get; set; }

    /// <summary>
    /// Self-reference through ParentId within the same user; InverseEcSubscriptionsNavigation lists
    /// the child subscriptions that point back here.
    /// </summary>
    [ForeignKey("UserId, ParentId")]
    [InverseProperty("InverseEcSubscriptionsNavigation")]
    public virtual EcSubscriptionsEntity? EcSubscriptionsNavigation { get; set; }

    [ForeignKey("PackageId")]
    [InverseProperty("EcSubscriptions")]
    public virtual PackagesEntity? Package { get; set; }

    [ForeignKey("PackageAddonId")]
    [InverseProperty("EcSubscriptions")]
    public virtual PackageAddonsEntity? PackageAddon { get; set; }

    /// <summary>
    /// Required link on UserId alone, which is also the first part of this row's key.
    /// </summary>
    [ForeignKey("UserId")]
    [InverseProperty("EcSubscriptions")]
    public virtual UsersEntity User { get; set; } = null!;

    [InverseProperty("EcSubscriptions")]
    public virtual ICollection<EcInvoicesEntity> EcInvoices { get; set; } = new List<EcInvoicesEntity>();

    [InverseProperty("EcSubscriptions")]
    public virtual ICollection<EcPaymentProfileTransactionsEntity> EcPaymentProfileTransactions { get; set; } = new List<EcPaymentProfileTransactionsEntity>();

    /// <summary>
    /// Each collection starts out empty so callers can add to it without a null check. Billing
    /// addresses match here when their (UserId, SubscriptionId) equals this row's (UserId, Id).
    /// </summary>
    [InverseProperty("EcSubscriptions")]
    public virtual ICollection<EcSubscriptionBillingAddressesEntity> EcSubscriptionBillingAddresses { get; set; } = new List<EcSubscriptionBillingAddressesEntity>();

    [InverseProperty("EcSubscriptions")]
    public virtual ICollection<EcSubscriptionOverriddenPriceEntity> EcSubscriptionOverriddenPrice { get; set; } = new List<EcSubscriptionOverriddenPriceEntity>();

    [InverseProperty("EcSubscriptions")]
    public virtual ICollection<EcTransactionsEntity> EcTransactions { get; set; } = new List<EcTransactionsEntity>();

    [InverseProperty("EcSubscriptionsNavigation")]
    public virtual ICollection<EcSubscriptionsEntity> InverseEcSubscriptionsNavigation { get; set; } = new List<EcSubscriptionsEntity>();
}
