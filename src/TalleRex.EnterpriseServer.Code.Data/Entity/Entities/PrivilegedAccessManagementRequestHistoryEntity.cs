using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	/// <summary>
	/// Table to log history of PAM Requests
	/// </summary>
	[Table("PrivilegedAccessManagementRequestHistory")]
	public class PrivilegedAccessManagementRequestHistoryEntity
	{
		[Key]
		public int Id { get; set; }

		public int AccessUserId { get; set; }

		/// <summary>
		/// GroupId and CreatedBy have no navigation in this class; only AccessUserId is mapped as a
		/// foreign key here.
		/// </summary>
		public int GroupId { get; set; }

		/// <summary>
		/// ShadowGroup has no length limit, unlike ShadowGroupDisplayName's 256.
		/// </summary>
		public string ShadowGroup { get; set; }

		/// <summary>
		/// Friendly display name of the elevation target, captured at insert time.
		/// Nullable and length-bounded (256); older rows may be NULL.
		/// </summary>
		[StringLength(256)]
		public string ShadowGroupDisplayName { get; set; }

		public string Comments { get; set; }

		public int ActionId { get; set; }

		public int CreatedBy { get; set; }

		/// <summary>
		/// Human-readable name of the user who performed the action, captured at
		/// insert time. Null/empty for older rows.
		/// </summary>
		[StringLength(512)]
		public string CreatedByFullName { get; set; }

		/// <summary>
		/// datetime keeps no offset and rounds to about 3.33 ms steps.
		/// </summary>
		[Column(TypeName = "datetime")]
		public DateTime CreatedDate { get; set; }

		[ForeignKey("AccessUserId")]
		[InverseProperty("PrivilegedAccessManagementRequestHistory")]
		public virtual UsersEntity AccessUser { get; set; }
	}
}
