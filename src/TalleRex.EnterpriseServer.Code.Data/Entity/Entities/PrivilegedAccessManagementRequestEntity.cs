/*
 * Maps one privileged access request made by a user, with its status, timing and audit fields. The
 * items it asks for are held in three child collections, and each points back to the request
 * through PAMRequest. The index on AccessUserId serves lookups of one user's requests.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Table("PrivilegedAccessManagementRequest")]
	[Index("AccessUserId", Name = "IX_PrivilegedAccessManagementRequest")]
	public class PrivilegedAccessManagementRequestEntity
	{
		[Key]
		public int Id { get; set; }

		public Guid AccessTokenGuid { get; set; }

		public int CustomerId { get; set; }

		public int AccessUserId { get; set; }

		public int TimeToLeave { get; set; }

		public int AccessStatus { get; set; }

		public string Comment { get; set; }

		/// <summary>
		/// The datetime columns store no offset, so CreatedDate, UpdatedDate and ExpirationDate
		/// must all be written in one agreed time zone for comparisons between them to hold.
		/// </summary>
		[Column(TypeName = "datetime")]
		public DateTime CreatedDate { get; set; }

		[Column(TypeName = "datetime")]
		public DateTime? UpdatedDate { get; set; }

		/// <summary>
		/// UpdatedBy is a plain nullable integer with no navigation in this class.
		/// </summary>
		public int? UpdatedBy { get; set; }

		public String ReasonForElevation { get; set; }

		/// <summary>
		/// Up to 50 non-Unicode characters, which is enough for an IPv6 address in text form.
		/// </summary>
		[StringLength(50)]
		[Unicode(false)]
		public string IPAddress { get; set; }

		[Column(TypeName = "datetime")]
		public DateTime ExpirationDate { get; set; }

		public int CurrentAccessStatus { get; set; }

		[ForeignKey("AccessUserId")]
		[InverseProperty("PrivilegedAccessManagementRequest")]
		public virtual UsersEntity AccessUser { get; set; }

		[InverseProperty("PAMRequest")]
		public virtual ICollection<PAMRequestShadowGroupEntity> PAMRequestShadowGroup { get; set; } = new List<PAMRequestShadowGroupEntity>();

		[InverseProperty("PAMRequest")]
		public virtual ICollection<PamRequestEntraGroupsEntity> PamRequestEntraGroups { get; set; } = new List<PamRequestEntraGroupsEntity>();

		[InverseProperty("PAMRequest")]
		public virtual ICollection<PamRequestEntraRolesEntity> PamRequestEntraRoles { get; set; } = new List<PamRequestEntraRolesEntity>();
	}
}
