/*
 * Maps one cached eligible group for an organization: the group's identifier and display name,
 * linked to the owning service item through OrgItemId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore.SqlServer;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Per-organization cache of PIM-eligible Entra groups.
/// </summary>
[Table("PimEligibleEntraGroups")]
public class PimEligibleEntraGroupsEntity
{
	[Key]
	public int Id { get; set; }

	public int OrgItemId { get; set; }

	/// <summary>
	/// 36 characters fit a GUID in its hyphenated text form.
	/// </summary>
	[StringLength(36)]
	public string GroupId { get; set; }

	[StringLength(64)]
	public string GroupDisplayName { get; set; }

	[ForeignKey("OrgItemId")]
	[InverseProperty("PimEligibleEntraGroups")]
	public virtual ServiceItemsEntity OrgItem { get; set; }
}
