/*
 * Keyless mapping of EcNexusAddresses rows. Although an Id column is present, no key is declared,
 * so EF Core reads these rows without tracking them and cannot save changes to them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Keyless]
	[Table("EcNexusAddresses")]
	public class EcNexusAddressesEntity
	{
		public int Id { get; set; }
		[StringLength(50)]
		public string Zip { get; set; }
		[StringLength(50)]
		public string Country { get; set; }
		[StringLength(50)]
		public string State { get; set; }
		[StringLength(255)]
		public string City { get; set; }
		[StringLength(255)]
		public string Street { get; set; }
	}
}
