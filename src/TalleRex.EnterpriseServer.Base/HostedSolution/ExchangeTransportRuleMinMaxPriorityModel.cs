namespace TalleRex.EnterpriseServer.Base.HostedSolution;

public class ExchangeTransportRuleMinMaxPriorityModel
{
    public int MinPriority { get; set; }
    public int MaxPriority { get; set; }
    public int TransportRulesCount { get; set; }
}
