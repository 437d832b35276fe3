using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The storage use of a mailbox with its quota, archive and litigation hold sizes.
/// </summary>
public class ExchangeOnlineMailboxStorageUsageDetailed
{
    public string MailboxName { get; set; }
    public bool IsO365Account { get; set; }
    public bool ArchiveEnabled { get; set; }
    public string ArchiveDatabase { get; set; }
    public string RetentionPolicy { get; set; }
    public long LimitSizeInBytes { get; set; }
    public long TotalSizeInBytes { get; set; }
    public long ArchiveSizeInBytes { get; set; }
    public long LitigationSizeInBytes { get; set; }
    public DateTime? LastLogonTime { get; set; }
    public DateTime? LastLogoffTime { get; set; }
}
