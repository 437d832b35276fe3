namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;

/// <summary>
/// Storage use of one Exchange Online mailbox; the logon / logoff times are invariant-culture text, empty
/// when unknown, and an unlimited (-1) size shows as 0 MB.
/// </summary>
public class EOMailboxStorageUsageBreakdownItemUi
{
    public string MailboxName { get; set; }
    public long TotalItems { get; set; }
    public int TotalSizeInMb { get; set; }
    public int TotalArchivingInMb { get; set; }
    public int TotalLitigationInMb { get; set; }
    public string LastLogonTime { get; set; }
    public string LastLogoffTime { get; set; }
}
