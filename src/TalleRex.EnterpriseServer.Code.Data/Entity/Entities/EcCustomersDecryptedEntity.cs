/*
 * Keyless mapping of EcCustomersDecrypted with the same columns as EcCustomersEntity; with no key,
 * EF Core can query these rows but never tracks or saves them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcCustomersDecrypted")]
	public class EcCustomersDecryptedEntity
	{
		public int MerchantCustomerId { get; set; }
		[StringLength(256)]
		public string CustomerProfileId { get; set; }
		public string Description { get; set; }
		public string Email { get; set; }
	}
}
