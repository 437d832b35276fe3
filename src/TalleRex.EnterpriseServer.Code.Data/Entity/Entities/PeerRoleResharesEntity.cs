/*
 * Maps one join row that links one peer role to one reseller user. Each side reaches its join rows
 * through its PeerRoleReshares collection.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	/// <summary>
	/// The unique index on the (PeerRoleId, ResellerId) pair makes the database reject a second row
	/// for a pair that is already linked, so an insert must check for an existing link first.
	/// </summary>
	[Table("PeerRoleReshares")]
	[Index("PeerRoleId", Name = "IX_PeerRoleReshares_PeerRoleId")]
	[Index("ResellerId", Name = "IX_PeerRoleReshares_ResellerId")]
	[Index("PeerRoleId", "ResellerId", Name = "UQ_PeerRoleReshares_Pair", IsUnique = true)]
	public class PeerRoleResharesEntity
	{
		[Key]
		public int Id { get; set; }

		public int PeerRoleId { get; set; }

		public int ResellerId { get; set; }

		[ForeignKey("PeerRoleId")]
		[InverseProperty("PeerRoleReshares")]
		public virtual PeerRolesEntity PeerRole { get; set; }

		[ForeignKey("ResellerId")]
		[InverseProperty("PeerRoleReshares")]
		public virtual UsersEntity Reseller { get; set; }
	}
}
