namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxOrganizationUpdate
{
    public string Company { get; set; }
    public string Department { get; set; }
    public string Manager { get; set; }
    public string Title { get; set; }
}
