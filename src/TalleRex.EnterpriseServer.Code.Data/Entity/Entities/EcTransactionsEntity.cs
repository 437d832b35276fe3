/*
 * Maps a money transaction keyed by (UserId, Id), with a non-null two-decimal Amount plus start
 * and end balances. It must belong to a subscription of the same user and may reference a payment
 * profile of that user. Invoice items, invoice payments, attachments and other invoice rows point
 * back to it through collections that EF Core fills when loaded.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("UserId", "Id")]
[Table("EcTransactions")]
public partial class EcTransactionsEntity
{
    [Key]
    public int Id { get; set; }

    [Key]
    public int UserId { get; set; }

    [StringLength(256)]
    public string? TransactionId { get; set; }

    /// <summary>
    /// Amount, StartBalance and EndBalance are non-nullable decimal(18, 2) columns, so each one
    /// always has a value stored to two fractional digits.
    /// </summary>
    [Column(TypeName = "decimal(18, 2)")]
    public decimal Amount { get; set; }

    public int TransactionType { get; set; }

    /// <summary>
    /// Optional; when it is null, the EcPaymentProfiles navigation stays null as well.
    /// </summary>
    public int? PaymentProfileId { get; set; }

    public int SubscriptionId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedAt { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal StartBalance { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal EndBalance { get; set; }

    public string? Comment { get; set; }

    public string? CheckNumber { get; set; }

    public int TransactionState { get; set; }

    /// <summary>
    /// DateTimeOffset with no explicit column type, so it keeps its UTC offset, unlike the datetime
    /// CreatedAt column.
    /// </summary>
    public DateTimeOffset? InvoiceDate { get; set; }

    [ForeignKey("UserId, PaymentProfileId")]
    [InverseProperty("EcTransactions")]
    public virtual EcPaymentProfilesEntity? EcPaymentProfiles { get; set; }

    /// <summary>
    /// Required and matched on (UserId, SubscriptionId), so saving needs an existing subscription
    /// owned by the same user.
    /// </summary>
    [ForeignKey("UserId, SubscriptionId")]
    [InverseProperty("EcTransactions")]
    public virtual EcSubscriptionsEntity EcSubscriptions { get; set; } = null!;

    [ForeignKey("UserId")]
    [InverseProperty("EcTransactions")]
    public virtual UsersEntity User { get; set; } = null!;

    [InverseProperty("EcTransactions")]
    public virtual ICollection<AzureEcInvoicesEntity> AzureEcInvoices { get; set; } = new List<AzureEcInvoicesEntity>();

    [InverseProperty("EcTransactions")]
    public virtual ICollection<EcInvoiceItemsEntity> EcInvoiceItems { get; set; } = new List<EcInvoiceItemsEntity>();

    [InverseProperty("EcTransactions")]
    public virtual ICollection<EcInvoicePaymentsEntity> EcInvoicePayments { get; set; } = new List<EcInvoicePaymentsEntity>();

    /// <summary>
    /// Attachments match here when their (UserId, TransactionId) equals this row's (UserId, Id).
    /// </summary>
    [InverseProperty("EcTransactions")]
    public virtual ICollection<EcTransactionAttachmentsEntity> EcTransactionAttachments { get; set; } = new List<EcTransactionAttachmentsEntity>();
}
