using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxOrganization
{
    public string Company { get; set; }
    public string Department { get; set; }
    public string DirectReports { get; set; }
    public string Manager { get; set; }
    public List<ExchangeOnlineMailboxTableItem> ManagerCandidates { get; set; }
    public string Title { get; set; }
}
