/*
 * Maps payment profile transactions, keyed per user by (UserId, Id). Each row records an Amount, a
 * StartBalance and an EndBalance. It links to one required payment profile and, optionally, to a
 * second profile and a subscription, all under the row's UserId, and owns a collection of
 * attachments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[PrimaryKey("UserId", "Id")]
	[Table("EcPaymentProfileTransactions")]
	public class EcPaymentProfileTransactionsEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		public int PaymentProfileId { get; set; }
		/// <summary>
		/// Stored as a string of up to 256 characters, unlike the integer TransactionId columns on
		/// the invoice tables.
		/// </summary>
		[StringLength(256)]
		public string TransactionId { get; set; }
		public int? TransactionPaymentProfileId { get; set; }
		public int? SubscriptionId { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal Amount { get; set; }
		public int TransactionType { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime CreatedAt { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal StartBalance { get; set; }
		[Column(TypeName = "decimal(18, 2)")]
		public decimal EndBalance { get; set; }
		[StringLength(256)]
		public string Comment { get; set; }

		/// <summary>
		/// Two relationships reach EcPaymentProfilesEntity: this required one on PaymentProfileId
		/// and an optional one on TransactionPaymentProfileId. The distinct InverseProperty names
		/// tie each to its own collection on the profile; without them EF Core could not tell the
		/// two apart. For example, UserId 4, PaymentProfileId 1 and TransactionPaymentProfileId 2
		/// link profiles (4, 1) and (4, 2).
		/// </summary>
		[ForeignKey("UserId, PaymentProfileId")]
		[InverseProperty("EcPaymentProfileTransactionsEcPaymentProfiles")]
		public virtual EcPaymentProfilesEntity EcPaymentProfiles { get; set; }
		[ForeignKey("UserId, TransactionPaymentProfileId")]
		[InverseProperty("EcPaymentProfileTransactionsEcPaymentProfilesNavigation")]
		public virtual EcPaymentProfilesEntity EcPaymentProfilesNavigation { get; set; }
		[ForeignKey("UserId, SubscriptionId")]
		[InverseProperty("EcPaymentProfileTransactions")]
		public virtual EcSubscriptionsEntity EcSubscriptions { get; set; }
		/// <summary>
		/// UserId feeds the key, all three composite foreign keys and this link, so every row
		/// reached from a transaction belongs to the same user.
		/// </summary>
		[ForeignKey("UserId")]
		[InverseProperty("EcPaymentProfileTransactions")]
		public virtual UsersEntity User { get; set; }
		[InverseProperty("EcPaymentProfileTransactions")]
		public virtual ICollection<EcPaymentProfileTransactionAttachmentsEntity> EcPaymentProfileTransactionAttachments { get; set; } = new List<EcPaymentProfileTransactionAttachmentsEntity>();
	}
}
