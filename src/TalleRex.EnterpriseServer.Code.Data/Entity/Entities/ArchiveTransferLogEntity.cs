/*
 * Logs a transfer for one ExchangeAccountsArchivesEntity, with the time stored as a DateTimeOffset
 * and unbounded source path and destination URL strings. ArchiveId is required, so every row
 * belongs to one archive.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ArchiveTransferLog")]
public class ArchiveTransferLogEntity
{
    [Key]
    public int Id { get; set; }

    public int ArchiveId { get; set; }

    public DateTimeOffset TransferDate { get; set; }

    public string SourcePath { get; set; }

    public string DestinationUrl { get; set; }

    [ForeignKey(nameof(ArchiveId))]
    [InverseProperty("ArchiveTransferLog")]
    public virtual ExchangeAccountsArchivesEntity Archive { get; set; }
}
