using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// One row of Graph's mailbox usage detail report (getMailboxUsageDetail CSV): sizes in bytes, counts, dates.
/// </summary>
public class MailboxUsageDetail
{
    public string UserPrincipalName { get; set; }
    public string DisplayName { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime? DeletedDate { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? LastActivityDate { get; set; }
    public long ItemCount { get; set; }
    public long StorageUsedInBytes { get; set; }
    public long DeletedItemCount { get; set; }
    public long DeletedItemSizeInByte { get; set; }
    public bool HasArchive { get; set; }
}
