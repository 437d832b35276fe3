/*
 * Maps one private address assigned to a service item, with a flag that marks whether it is the
 * primary address.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PrivateIPAddresses")]
	public class PrivateIPAddressesEntity
	{
		[Key]
		public int PrivateAddressID { get; set; }

		public int ItemID { get; set; }

		/// <summary>
		/// 15 non-Unicode characters fit a dotted IPv4 address at its longest, such as
		/// 255.255.255.255.
		/// </summary>
		[StringLength(15)]
		[Unicode(false)]
		public string IPAddress { get; set; }

		public bool IsPrimary { get; set; }

		[ForeignKey("ItemID")]
		[InverseProperty("PrivateIPAddresses")]
		public virtual ServiceItemsEntity Item { get; set; }
	}
}
