using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Cached Mozilla Public Suffix List. The full list body is stored in
/// <see cref="Content"/>; metadata columns describe the snapshot.
/// </summary>
[Table("PublicSuffixList")]
public class PublicSuffixListEntity
{
	/// <summary>
	/// Content has no StringLength, so EF Core maps it to nvarchar(max) on SQL Server, which the
	/// full list body needs; IcannRuleCount and PrivateRuleCount are derived from that body and
	/// must be recomputed whenever Content changes.
	/// </summary>
	[Key]
	public int Id { get; set; }

	/// <summary>
	/// Full list body in the original Mozilla format.
	/// </summary>
	public string Content { get; set; }

	/// <summary>
	/// Upstream version marker of the snapshot. Null if unknown.
	/// </summary>
	[StringLength(100)]
	public string ListVersion { get; set; }

	/// <summary>
	/// Git commit SHA at https://github.com/publicsuffix/list of the
	/// upstream HEAD when this snapshot was taken. Null if unknown.
	/// </summary>
	[StringLength(100)]
	public string ListCommit { get; set; }

	/// <summary>
	/// Count of rule lines between <c>// BEGIN ICANN DOMAINS</c> and
	/// <c>// END ICANN DOMAINS</c>.
	/// </summary>
	public int IcannRuleCount { get; set; }

	/// <summary>
	/// Count of rule lines between <c>// BEGIN PRIVATE DOMAINS</c> and
	/// <c>// END PRIVATE DOMAINS</c>.
	/// </summary>
	public int PrivateRuleCount { get; set; }

	/// <summary>
	/// URL the file was fetched from.
	/// </summary>
	[StringLength(500)]
	public string SourceUrl { get; set; }

	/// <summary>
	/// True while the row holds the embedded seed snapshot rather than
	/// an upstream sync.
	/// </summary>
	public bool IsEmbeddedSeed { get; set; }

	/// <summary>
	/// UTC timestamp of the most recent write to this row.
	/// </summary>
	public DateTime SyncedUtc { get; set; }

	/// <summary>
	/// User name that triggered the sync.
	/// </summary>
	[StringLength(256)]
	public string SyncedBy { get; set; }
}
