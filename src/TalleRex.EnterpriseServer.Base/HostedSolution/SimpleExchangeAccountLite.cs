namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The least of an Exchange account found by login: its account type (an ExchangeAccountType value).
/// </summary>
public class SimpleExchangeAccountLite
{
    public int AccountType { get; set; }
}
