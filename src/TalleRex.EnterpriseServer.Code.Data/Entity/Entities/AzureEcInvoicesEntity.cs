using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureEcInvoices")]
public class AzureEcInvoicesEntity
{
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    public int InvoiceId { get; set; }

    public int? TransactionId { get; set; }

    [ForeignKey("UserId, InvoiceId")]
    [InverseProperty("AzureEcInvoices")]
    public virtual EcInvoicesEntity EcInvoices { get; set; } = null!;

    [ForeignKey("UserId, TransactionId")]
    [InverseProperty("AzureEcInvoices")]
    public virtual EcTransactionsEntity? EcTransactions { get; set; }
}
