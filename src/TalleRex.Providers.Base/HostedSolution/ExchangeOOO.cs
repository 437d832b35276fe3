namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeOOO
{
    public DateTime? EndTime { get; set; }
    public string ExternalMessage { get; set; }
    public string InternalMessage { get; set; }
    public DateTime? StartTime { get; set; }
    public ExchangeOOFState State { get; set; }
    public bool TimeRangeEnabled { get; set; }
}
