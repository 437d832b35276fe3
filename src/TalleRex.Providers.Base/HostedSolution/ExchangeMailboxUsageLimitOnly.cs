namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailboxUsageLimitOnly
{
    public bool ForwardingEnabled { get; set; }
    public long LimitSizeInBytes { get; set; }
    public bool LitigationHoldEnabled { get; set; }
    public string MailboxName { get; set; }
    public long UsageSizeInBytes { get; set; }
}
