using TalleRex.EnterpriseServer.Code.Data.Entity.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>CYNEDEX Account Portal captured tenant-level storage position per Connection. 1:1 with <see cref="ConnectionsEntity"/>; <see cref="AsOf"/> is the report date.</summary>
[Table("ConnectorStoragePosition")]
public class ConnectorStoragePositionEntity
{
    /// <summary>
    /// Caller-supplied key equal to the connection id, giving at most one row per connection.
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int ConnectionId { get; set; }

    public long? TotalBytes { get; set; }

    public long? UsedBytes { get; set; }

    public int? UserCount { get; set; }

    /// <summary>
    /// The date the report covers, as distinct from CapturedAt, which records when the row was
    /// stored.
    /// </summary>
    public DateTime AsOf { get; set; }

    public DateTimeOffset CapturedAt { get; set; }
}
