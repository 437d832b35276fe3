/*
 * Maps one row of ConnectorSuspendedAccessGroups, which records a suspended group's GroupId and
 * AzureObjectId for an account on a connection. The unique index on ConnectionId and AccountId
 * allows at most one row per account on each connection.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured inventory of currently-suspended Azure access-control groups. One row per (ConnectionId, AccountId).</summary>
[Table("ConnectorSuspendedAccessGroups")]
[Index(nameof(ConnectionId), nameof(AccountId), IsUnique = true, Name = "ConnectorSuspendedAccessGroups_Connection_Account_IX")]
public class ConnectorSuspendedAccessGroupEntity
{
	/// <summary>
	/// The attributes declare no relationship for ConnectionId or AccountId, so rows are not tied
	/// to other tables by them.
	/// </summary>
	[Key]
	public int Id { get; set; }

	public int ConnectionId { get; set; }

	public int AccountId { get; set; }

	[Required]
	[MaxLength(64)]
	public string GroupId { get; set; }

	[Required]
	[MaxLength(64)]
	public string AzureObjectId { get; set; }

	/// <summary>
	/// Stored with its offset, since no column type override applies.
	/// </summary>
	public DateTimeOffset SuspendedAt { get; set; }
}
