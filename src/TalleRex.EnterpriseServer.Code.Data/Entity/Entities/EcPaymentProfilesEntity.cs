/*
 * Maps a user's payment profiles, keyed per user by (UserId, Id), with card and bank account
 * columns side by side plus an ArchivedAt date. Transactions refer to a profile in two ways, and
 * each way has its own collection here. Subscription and EcTransactions rows point back through
 * the other two collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[PrimaryKey("UserId", "Id")]
	[Table("EcPaymentProfiles")]
	public class EcPaymentProfilesEntity
	{
		[Key]
		public int Id { get; set; }
		[Key]
		public int UserId { get; set; }
		[StringLength(256)]
		public string CustomerPaymentProfileId { get; set; }
		public int CustomerType { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Company { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		public string Country { get; set; }
		public string Phone { get; set; }
		public string Fax { get; set; }
		public string CardNumber { get; set; }
		/// <summary>
		/// The expiry year and month exist both as nullable ints here and as strings in
		/// ExpirationDateYearStr and ExpirationDateMonthStr; nothing in this class keeps the two
		/// forms in step.
		/// </summary>
		public int? ExpirationDateYear { get; set; }
		public int? ExpirationDateMonth { get; set; }
		public string CardCode { get; set; }
		public string NameOnAccount { get; set; }
		public int? AccountType { get; set; }
		public string AbaRoutingNumber { get; set; }
		public string AccountNumber { get; set; }
		public string BankName { get; set; }
		public string CreditAccountName { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? ArchivedAt { get; set; }
		public string ExpirationDateYearStr { get; set; }
		public string ExpirationDateMonthStr { get; set; }
		public int ProfileType { get; set; }

		[ForeignKey("UserId")]
		[InverseProperty("EcPaymentProfiles")]
		public virtual UsersEntity User { get; set; }
		/// <summary>
		/// Holds transactions whose PaymentProfileId matches this profile's Id under the same
		/// UserId. The next collection holds those that match through TransactionPaymentProfileId
		/// instead, so one transaction can appear in both lists, even of the same profile.
		/// </summary>
		[InverseProperty("EcPaymentProfiles")]
		public virtual ICollection<EcPaymentProfileTransactionsEntity> EcPaymentProfileTransactionsEcPaymentProfiles { get; set; } = new List<EcPaymentProfileTransactionsEntity>();
		[InverseProperty("EcPaymentProfilesNavigation")]
		public virtual ICollection<EcPaymentProfileTransactionsEntity> EcPaymentProfileTransactionsEcPaymentProfilesNavigation { get; set; } = new List<EcPaymentProfileTransactionsEntity>();
		[InverseProperty("EcPaymentProfiles")]
		public virtual ICollection<EcSubscriptionsEntity> EcSubscriptions { get; set; } = new List<EcSubscriptionsEntity>();
		[InverseProperty("EcPaymentProfiles")]
		public virtual ICollection<EcTransactionsEntity> EcTransactions { get; set; } = new List<EcTransactionsEntity>();
	}
}
