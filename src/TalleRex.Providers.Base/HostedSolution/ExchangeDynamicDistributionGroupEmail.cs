namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One SMTP address of a dynamic distribution group, as ExchangeSE reads and writes it.
/// </summary>
public class ExchangeDynamicDistributionGroupEmail
{
    public string Email { get; set; }
    public bool Primary { get; set; }
}
