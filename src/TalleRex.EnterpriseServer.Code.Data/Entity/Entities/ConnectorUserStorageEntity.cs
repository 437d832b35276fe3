using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured per-user storage breakdown. One row per (ConnectionId, ExternalUserId). CynedexAccountId maps the connector's external user id back to the CYNEDEX Account.</summary>
[Table("ConnectorUserStorage")]
[Index(nameof(ConnectionId), nameof(ExternalUserId), IsUnique = true, Name = "ConnectorUserStorage_Connection_User_IX")]
[Index(nameof(CynedexAccountId), Name = "ConnectorUserStorage_CynedexAccountId_IX")]
public class ConnectorUserStorageEntity
{
    /// <summary>
    /// Surrogate key. The unique (ConnectionId, ExternalUserId) index gives one storage row per
    /// user on a connection.
    /// </summary>
    [Key]
    public int Id { get; set; }

    public int ConnectionId { get; set; }

    [Required]
    [MaxLength(256)]
    public string ExternalUserId { get; set; }

    [Required]
    [MaxLength(320)]
    public string Email { get; set; }

    /// <summary>
    /// Byte counts are nullable longs. Null means not reported, which is not the same as zero.
    /// </summary>
    public long? TotalBytes { get; set; }

    public long? FilesBytes { get; set; }

    public long? MailBytes { get; set; }

    public long? PhotosBytes { get; set; }

    /// <summary>
    /// The date the report covers. CapturedAt records when the row was stored.
    /// </summary>
    public DateTime AsOf { get; set; }

    /// <summary>CYNEDEX Account this user resolves to, or null if unresolved.</summary>
    public int? CynedexAccountId { get; set; }

    public DateTimeOffset CapturedAt { get; set; }
}
