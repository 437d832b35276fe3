namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The organization details of a mailbox's user as read (Get-User): title, department, company,
/// manager and direct reports, with the mailboxes that may be picked as its manager.
/// </summary>
public class ExchangeOnlineMailboxOrganization
{
    public string Title { get; set; }
    public string Department { get; set; }
    public string Company { get; set; }
    public string Manager { get; set; }
    public string DirectReports { get; set; }
    public List<ExchangeOnlineMailboxTableItem> ManagerCandidates { get; set; }
}
