using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Server-side eDiscovery search request for PST archive mailboxes.
/// Supports sequential multi-archive scanning with progress tracking.
/// </summary>
[Table("PstEDiscoverySearchRequests")]
[Index("AccountId", "Status", Name = "IX_PstEDiscoverySearchRequests_AccountId_Status")]
public class PstEDiscoverySearchRequestsEntity
{
	/// <summary>
	/// The (AccountId, Status) index has AccountId first, so it serves lookups of one account's
	/// jobs, optionally narrowed to a given state.
	/// </summary>
	[Key]
	public int Id { get; set; }

	/// <summary>
	/// Reference to the organization (ServiceItemsEntity.ItemId)
	/// </summary>
	public int OrgItemId { get; set; }

	/// <summary>
	/// Reference to the platform account (ServiceItemsEntity.ItemId)
	/// </summary>
	public int AccountId { get; set; }

	/// <summary>
	/// Comma-separated list of all archive SamAccountNames to search
	/// </summary>
	public string ArchiveIds { get; set; }

	/// <summary>
	/// JSON-serialized EDiscoveryFilters object
	/// </summary>
	public string Filters { get; set; }

	/// <summary>
	/// Comma-separated email recipients for report notification
	/// </summary>
	[StringLength(500)]
	public string SendReportTo { get; set; }

	/// <summary>
	/// 0 = Pending, 1 = Searching, 2 = Completed, 3 = Failed
	/// </summary>
	public int Status { get; set; }

	/// <summary>
	/// 0-based index of the archive currently being processed
	/// </summary>
	public int CurrentArchiveIndex { get; set; }

	/// <summary>
	/// Blob storage key for completed results
	/// </summary>
	[StringLength(500)]
	public string ResultFileName { get; set; }

	/// <summary>
	/// Non-nullable ints, so a newly created row starts these counts at zero unless set.
	/// </summary>
	public int ItemsScanned { get; set; }

	public int ItemsMatched { get; set; }

	public int CreatedBy { get; set; }

	/// <summary>
	/// Plain DateTime, unlike the DateTimeOffset columns elsewhere; no offset or Kind is stored, so
	/// readers must assume the basis writers used.
	/// </summary>
	public DateTime CreatedDate { get; set; }
}
