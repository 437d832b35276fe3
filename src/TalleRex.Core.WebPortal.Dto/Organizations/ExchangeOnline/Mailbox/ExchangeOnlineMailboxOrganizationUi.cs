namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Organization details of an online mailbox: title, department, company, manager (with the candidates) and direct reports.
/// </summary>
public class ExchangeOnlineMailboxOrganizationUi
{
    public string Title { get; set; }
    public string Department { get; set; }
    public string Company { get; set; }
    public string Manager { get; set; }
    public string DirectReports { get; set; }
    public ExchangeOnlineMailboxTableItemUi[] ManagerCandidates { get; set; }
}
