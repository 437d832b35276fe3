/*
 * Maps invoice line items, keyed per user by the pair (UserId, Id) and each tied to one
 * transaction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	/// <summary>
	/// The key order comes from the PrimaryKey attribute: UserId first, then Id.
	/// </summary>
	[PrimaryKey("UserId", "Id")]
	[Table("EcInvoiceItems")]
	public class EcInvoiceItemsEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		/// <summary>
		/// Nullable and with no navigation here, so an item row may carry no invoice.
		/// </summary>
		public int? InvoiceId { get; set; }
		public int TransactionId { get; set; }
		public int Quantity { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal Amount { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? StartDateTime { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? EndDateTime { get; set; }
		[StringLength(15)]
		public string TaxCode { get; set; }

		/// <summary>
		/// The two listed columns match the transaction's two-part key in order; for example, an
		/// item with UserId 7 and TransactionId 3 points at the transaction keyed by the pair (7,
		/// 3).
		/// </summary>
		[ForeignKey("UserId, TransactionId")]
		[InverseProperty("EcInvoiceItems")]
		public virtual EcTransactionsEntity EcTransactions { get; set; }
	}
}
