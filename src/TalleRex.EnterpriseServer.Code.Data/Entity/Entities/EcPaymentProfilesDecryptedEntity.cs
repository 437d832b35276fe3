/*
 * Keyless mapping of EcPaymentProfilesDecrypted. It carries the payment profile columns of
 * EcPaymentProfilesEntity except ExpirationDateYearStr and ExpirationDateMonthStr, and has no
 * navigations, so EF Core only reads these rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcPaymentProfilesDecrypted")]
	public class EcPaymentProfilesDecryptedEntity
	{
		public int Id { get; set; }
		/// <summary>
		/// Spelled UserID here, against UserId on EcPaymentProfilesEntity; by default the property
		/// name is also the column name.
		/// </summary>
		public int UserID { get; set; }
		[StringLength(256)]
		public string CustomerPaymentProfileId { get; set; }
		public int CustomerType { get; set; }
		public int ProfileType { get; set; }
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
		/// Nullable, so a row with no year or month reads as null rather than zero.
		/// </summary>
		public int? ExpirationDateYear { get; set; }
		public int? ExpirationDateMonth { get; set; }
		public string CardCode { get; set; }
		public string NameOnAccount { get; set; }
		public int? AccountType { get; set; }
		public string AbaRoutingNumber { get; set; }
		public string AccountNumber { get; set; }
		public string BankName { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? ArchivedAt { get; set; }
		public string CreditAccountName { get; set; }
	}
}
