/*
 * Maps one row of ConnectorSyncState, which holds the last sync time, a status string and an
 * optional error text for one connection. ConnectionId is both its key and its link.
 */
using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>Per-Connection connector sync state. 1:1 with <see cref="ConnectionsEntity"/>.</summary>
[Table("ConnectorSyncState")]
public class ConnectorSyncStateEntity
{
    /// <summary>
    /// Not generated by the database, so the caller must set ConnectionId before insert, and a
    /// second row for the same connection violates the key.
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ConnectionId { get; set; }

    public DateTimeOffset? LastSyncAt { get; set; }

    [Required]
    [MaxLength(32)]
    public string Status { get; set; }

    [MaxLength(2000)]
    public string ErrorMessage { get; set; }

    public DateTimeOffset UpdatedAt { get; set; }
}
