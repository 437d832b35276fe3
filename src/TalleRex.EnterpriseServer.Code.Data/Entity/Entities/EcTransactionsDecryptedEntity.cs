/*
 * Maps the keyless EcTransactionsDecrypted table with the same scalar columns as
 * EcTransactionsEntity except InvoiceDate, and no navigations. Being keyless, its rows can be
 * queried but are not change-tracked, so they cannot be saved through this class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("EcTransactionsDecrypted")]
public partial class EcTransactionsDecryptedEntity
{
    public int Id { get; set; }

    /// <summary>
    /// Spelled UserID here but UserId on EcTransactionsEntity, so code that copies values between
    /// the two must map the names explicitly.
    /// </summary>
    public int UserID { get; set; }

    [StringLength(256)]
    public string? TransactionId { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal Amount { get; set; }

    public int TransactionType { get; set; }

    public int? PaymentProfileId { get; set; }

    public int SubscriptionId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedAt { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal StartBalance { get; set; }

    [Column(TypeName = "decimal(18, 2)")]
    public decimal EndBalance { get; set; }

    public int TransactionState { get; set; }

    public string? Comment { get; set; }

    public string? CheckNumber { get; set; }
}
