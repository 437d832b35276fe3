namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// An Exchange account looked up by account name or external identity.
/// </summary>
public class FullExchangeAccount
{
    public int AccountID { get; set; }
}
