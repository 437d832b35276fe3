using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	/// <summary>
	/// Per-organization registry of PIM roles and Entra groups that
	/// require authorization.
	/// </summary>
	[Table("PimAuthorizationRequiredItems")]
	public class PimAuthorizationRequiredItemsEntity
	{
		/// <summary>
		/// Primary key.
		/// </summary>
		[Key]
		public int Id { get; set; }

		/// <summary>
		/// FK to ServiceItemsEntity.ItemId — the owning
		/// organization service item.
		/// </summary>
		public int OrgItemId { get; set; }

		/// <summary>
		/// Role-definition GUID (for role rows) or the
		/// group objectId (for group rows), stored as string so
		/// both can live in one column.
		/// </summary>
		[StringLength(36)]
		public string AccessItemId { get; set; }

		/// <summary>
		/// 1 = role, 2 = group.
		/// </summary>
		public int AccessItemType { get; set; }

		/// <summary>
		/// Navigation to the owning organization service-item
		/// entity.
		/// </summary>
		[ForeignKey("OrgItemId")]
		[InverseProperty("PimAuthorizationRequiredItems")]
		public virtual ServiceItemsEntity OrgItem { get; set; }
	}
}
