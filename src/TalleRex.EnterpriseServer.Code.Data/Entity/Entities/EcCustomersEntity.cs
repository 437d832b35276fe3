/*
 * Maps EcCustomers, one row per MerchantCustomerId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("EcCustomers")]
	public class EcCustomersEntity
	{
		[Key]
		public int MerchantCustomerId { get; set; }
		[StringLength(256)]
		public string CustomerProfileId { get; set; }
		public string Description { get; set; }
		public string Email { get; set; }

		/// <summary>
		/// MerchantCustomerId is both the primary key and the foreign key to UsersEntity, so a user
		/// can have at most one customer row.
		/// </summary>
		[ForeignKey("MerchantCustomerId")]
		[InverseProperty("EcCustomers")]
		public virtual UsersEntity MerchantCustomer { get; set; }
	}
}
