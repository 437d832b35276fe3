/*
 * Keyless mapping of EcInvoiceItemsDecrypted with the columns of EcInvoiceItemsEntity but no key
 * or navigation, so EF Core only reads these rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcInvoiceItemsDecrypted")]
	public class EcInvoiceItemsDecryptedEntity
	{
		public int Id { get; set; }
		public int UserId { get; set; }
		public int? InvoiceId { get; set; }
		public int TransactionId { get; set; }
		public int Quantity { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Stored with two decimal places, as on the main invoice item table.
		/// </summary>
		[Column(TypeName = "decimal(18, 2)")]
		public decimal Amount { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? StartDateTime { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? EndDateTime { get; set; }
		/// <summary>
		/// Declared with length 10, unlike the 15 on EcInvoiceItemsEntity.TaxCode.
		/// </summary>
		[StringLength(10)]
		public string TaxCode { get; set; }
	}
}
