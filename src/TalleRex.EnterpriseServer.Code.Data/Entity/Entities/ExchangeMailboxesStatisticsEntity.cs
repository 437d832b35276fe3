/*
 * Holds mailbox statistics rows for accounts, with sizes kept as byte counts in long columns and a
 * required link to the account through ExchangeAccountId.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Index(nameof(ExchangeAccountId), nameof(IsO365Account), Name = "UK_ExchangeMailboxesStatistics", IsUnique = true)]
[Table("ExchangeMailboxesStatistics")]
public class ExchangeMailboxesStatisticsEntity
{
    [Key]
    public int ID { get; set; }

    /// <summary>
    /// Together with IsO365Account this column forms the unique index
    /// UK_ExchangeMailboxesStatistics. For example, account 7 can have one row with the flag true
    /// and one with it false, but a second true row is rejected.
    /// </summary>
    public int ExchangeAccountId { get; set; }

    public int ItemsCount { get; set; }

    /// <summary>
    /// A long holds byte totals beyond an int's limit of about 2.1 billion, roughly 2 GB; the other
    /// byte-size columns use long for the same reason.
    /// </summary>
    public long TotalSizeInBytes { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastLogoffTime { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastLogonTime { get; set; }

    public bool LitigationHoldEnabled { get; set; }

    public long LitigationSizeInBytes { get; set; }

    [StringLength(512)]
    public string? ArchiveDatabase { get; set; }

    public long ArchiveSizeInBytes { get; set; }

    public long LimitSizeInBytes { get; set; }

    public bool? IsO365Account { get; set; }

    [StringLength(512)]
    public string? RetentionPolicy { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? WhenCreated { get; set; }

    /// <summary>
    /// Plain int with no mapping to other values in this class.
    /// </summary>
    public int TypeDetails { get; set; }

    [ForeignKey("ExchangeAccountId")]
    [InverseProperty("ExchangeMailboxesStatistics")]
    public virtual ExchangeAccountsEntity ExchangeAccount { get; set; } = null!;
}
