namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeEmptyDistributionListModel
{
    public string DisplayName { get; set; }
    public string PrimarySMTPAddress { get; set; }
}
