using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured per-user license assignment, one row per (ConnectionId, ExternalUserId, Sku). CynedexAccountId maps the connector's external user id back to the CYNEDEX Account.</summary>
[Table("ConnectorUserLicenses")]
[Index(nameof(ConnectionId), nameof(ExternalUserId), nameof(Sku), IsUnique = true, Name = "ConnectorUserLicenses_Connection_User_Sku_IX")]
[Index(nameof(CynedexAccountId), Name = "ConnectorUserLicenses_CynedexAccountId_IX")]
public class ConnectorUserLicenseEntity
{
    /// <summary>
    /// Surrogate key. The unique (ConnectionId, ExternalUserId, Sku) index allows one row per SKU
    /// per user on a connection.
    /// </summary>
    [Key]
    public int Id { get; set; }

    public int ConnectionId { get; set; }

    [Required]
    [MaxLength(256)]
    public string ExternalUserId { get; set; }

    /// <summary>
    /// 320 characters covers the usual maximum length of an email address.
    /// </summary>
    [Required]
    [MaxLength(320)]
    public string Email { get; set; }

    [MaxLength(128)]
    public string FirstName { get; set; }

    [MaxLength(128)]
    public string LastName { get; set; }

    [Required]
    [MaxLength(256)]
    public string Sku { get; set; }

    /// <summary>
    /// Plain DateTime with no offset, unlike the DateTimeOffset capture times in the other
    /// connector tables.
    /// </summary>
    public DateTime? AssignedDate { get; set; }

    public DateTime? LastActivityDate { get; set; }

    [MaxLength(64)]
    public string Status { get; set; }

    /// <summary>CYNEDEX Account this user resolves to, or null if unresolved.</summary>
    public int? CynedexAccountId { get; set; }
}
