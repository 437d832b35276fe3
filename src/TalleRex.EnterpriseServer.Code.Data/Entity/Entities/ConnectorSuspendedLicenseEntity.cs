/*
 * Maps one row of ConnectorSuspendedLicenses, which records a suspended SKU for an account on a
 * connection. Two indexes are defined: a unique one on ConnectionId, AccountId and Sku, and a
 * plain one on AccountId.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured inventory of currently-suspended licenses. One row per (ConnectionId, AccountId, Sku).</summary>
[Table("ConnectorSuspendedLicenses")]
[Index(nameof(ConnectionId), nameof(AccountId), nameof(Sku), IsUnique = true, Name = "ConnectorSuspendedLicenses_Connection_Account_Sku_IX")]
[Index(nameof(AccountId), Name = "ConnectorSuspendedLicenses_AccountId_IX")]
public class ConnectorSuspendedLicenseEntity
{
    [Key]
    public int Id { get; set; }

    public int ConnectionId { get; set; }

    public int AccountId { get; set; }

    /// <summary>
    /// Unlike Sku, this is optional, so a null value is allowed.
    /// </summary>
    [MaxLength(256)]
    public string ExternalUserId { get; set; }

    [Required]
    [MaxLength(256)]
    public string Sku { get; set; }

    public DateTimeOffset SuspendedAt { get; set; }
}
