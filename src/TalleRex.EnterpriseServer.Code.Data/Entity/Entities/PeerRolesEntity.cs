/*
 * Maps a role that a user owns, with its module links and its reshare links to resellers loaded
 * through the two collections that point back to it through PeerRole.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PeerRoles")]
	public class PeerRolesEntity
	{
		/// <summary>
		/// Both collections start as empty lists, so links can be added to a new role before it is
		/// saved without a null check.
		/// </summary>
		[InverseProperty("PeerRole")]
		public virtual ICollection<PeerRoleModulesEntity> PeerRoleModules { get; set; } = new List<PeerRoleModulesEntity>();

		[InverseProperty("PeerRole")]
		public virtual ICollection<PeerRoleResharesEntity> PeerRoleReshares { get; set; } = new List<PeerRoleResharesEntity>();

		[Key]
		public int ID { get; set; }

		/// <summary>
		/// OwnerUserId is a plain integer column with no navigation or foreign key attribute in
		/// this class.
		/// </summary>
		public int OwnerUserId { get; set; }

		[StringLength(250)]
		public string Name { get; set; }

		public bool? Inheritable { get; set; }

		/// <summary>
		/// null = User-defined role
		/// 1    = SuperAdmin
		/// 2    = ServiceProvider
		/// 3    = Reseller
		/// 4    = EndUser
		/// </summary>
		public int? SystemRole { get; set; }
	}
}
