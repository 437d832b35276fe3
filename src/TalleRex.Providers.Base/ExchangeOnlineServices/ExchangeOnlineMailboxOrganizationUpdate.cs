namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A change of the organization details of a mailbox's user: job title, department, company and
/// manager.
/// </summary>
public class ExchangeOnlineMailboxOrganizationUpdate
{
    public string Title { get; set; }
    public string Department { get; set; }
    public string Company { get; set; }
    public string Manager { get; set; }
}
