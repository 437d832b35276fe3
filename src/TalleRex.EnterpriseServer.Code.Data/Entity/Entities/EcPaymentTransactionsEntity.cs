/*
 * Keyless shape pairing a user's transaction with an InvoiceList string and an Amount typed
 * decimal(38, 2); EF Core reads these rows but cannot save them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcPaymentTransactions")]
	public class EcPaymentTransactionsEntity
	{
		public int UserId { get; set; }
		public int TransactionId { get; set; }
		public string InvoiceList { get; set; }
		[Column(TypeName = "decimal(38, 2)")]
		public decimal? Amount { get; set; }
	}
}
