/*
 * Maps one row of ConnectorUserSettings, which stores one account's settings as a single JSON text
 * column for one connection. The unique index on ConnectionId and AccountId allows one row per
 * pair.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured per-user mailbox/calendar/contacts settings. One row per (ConnectionId, AccountId).</summary>
[Table("ConnectorUserSettings")]
[Index(nameof(ConnectionId), nameof(AccountId), IsUnique = true, Name = "ConnectorUserSettings_Connection_Account_IX")]
public class ConnectorUserSettingsEntity
{
	[Key]
	public int Id { get; set; }

	public int ConnectionId { get; set; }

	public int AccountId { get; set; }

	/// <summary>
	/// With no length limit, this maps to the provider's unbounded string type, and nothing here
	/// checks that the text is valid JSON.
	/// </summary>
	public string SettingsJson { get; set; }
}
