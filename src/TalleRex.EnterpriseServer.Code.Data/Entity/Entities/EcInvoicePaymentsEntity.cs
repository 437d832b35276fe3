/*
 * Maps invoice payments, keyed per user by (UserId, Id); each row links one invoice and one
 * transaction and records an Amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[PrimaryKey("UserId", "Id")]
	[Table("EcInvoicePayments")]
	public class EcInvoicePaymentsEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		public int InvoiceId { get; set; }
		public int TransactionId { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal Amount { get; set; }

		/// <summary>
		/// Both foreign keys reuse UserId, so a row with UserId 2 and InvoiceId 9 reaches invoice
		/// (2, 9), and its transaction is looked up under user 2 as well.
		/// </summary>
		[ForeignKey("UserId, InvoiceId")]
		[InverseProperty("EcInvoicePayments")]
		public virtual EcInvoicesEntity EcInvoices { get; set; }
		[ForeignKey("UserId, TransactionId")]
		[InverseProperty("EcInvoicePayments")]
		public virtual EcTransactionsEntity EcTransactions { get; set; }
	}
}
