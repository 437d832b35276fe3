/*
 * Maps one row of ConnectorSharedStorage, which holds a captured drive's name, admins, member
 * counts, size and orphan flag for one connection. A unique index on ConnectionId and ExternalId
 * makes a duplicate drive row fail on save.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured inventory of a site-level shared-storage drive. One row per (ConnectionId, ExternalId).</summary>
[Table("ConnectorSharedStorage")]
[Index(nameof(ConnectionId), nameof(ExternalId), IsUnique = true, Name = "ConnectorSharedStorage_Connection_External_IX")]
public class ConnectorSharedStorageEntity
{
	[Key]
	public int Id { get; set; }

	public int ConnectionId { get; set; }

	[Required]
	[MaxLength(256)]
	public string ExternalId { get; set; }

	[Required]
	[MaxLength(512)]
	public string Name { get; set; }

	/// <summary>
	/// Unlike the datetime columns elsewhere, this keeps the provider's default DateTime mapping
	/// and may be null.
	/// </summary>
	public DateTime? CreatedDate { get; set; }

	/// <summary>
	/// All administrator emails share one column of at most 2000 characters, and their format is
	/// not set in this file.
	/// </summary>
	[MaxLength(2000)]
	public string AdministratorEmails { get; set; }

	public int? MemberCount { get; set; }

	public int? ActiveMemberCount { get; set; }

	/// <summary>
	/// A long, so drives larger than 2 GiB fit, and null means no size was captured.
	/// </summary>
	public long? SizeBytes { get; set; }

	public bool IsOrphaned { get; set; }

	public DateTimeOffset CapturedAt { get; set; }
}
