/*
 * Maps invoices keyed per user by (UserId, Id), with amounts stored as decimal(18, 2) and an
 * optional link to a subscription of the same user. Payment rows and Azure invoice rows point back
 * through the two collections, which start empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[PrimaryKey("UserId", "Id")]
	[Table("EcInvoices")]
	public class EcInvoicesEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		/// <summary>
		/// Nullable, so the subscription link is optional; when SubscriptionId is null,
		/// EcSubscriptions stays null.
		/// </summary>
		public int? SubscriptionId { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime CreatedAt { get; set; }
		public bool IsAzure { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal? Amount { get; set; }
		[StringLength(256)]
		public string Comment { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal? UnpaidAmount { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal? TaxesAmount { get; set; }
		/// <summary>
		/// Unlike CreatedAt, this keeps a time-zone offset and is not mapped to the datetime type.
		/// </summary>
		public DateTimeOffset? InvoiceDate { get; set; }

		[ForeignKey("UserId, SubscriptionId")]
		[InverseProperty("EcInvoices")]
		public virtual EcSubscriptionsEntity EcSubscriptions { get; set; }
		[InverseProperty("EcInvoices")]
		public virtual ICollection<AzureEcInvoicesEntity> AzureEcInvoices { get; set; } = new List<AzureEcInvoicesEntity>();
		[InverseProperty("EcInvoices")]
		public virtual ICollection<EcInvoicePaymentsEntity> EcInvoicePayments { get; set; } = new List<EcInvoicePaymentsEntity>();
	}
}
