namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// An Exchange account found by login, with its organization item.
/// </summary>
public class SimpleExchangeAccount
{
    public int AccountID { get; set; }
    public int ItemID { get; set; }
    public string AccountName { get; set; }
    public string DisplayName { get; set; }
    public bool IsO365Account { get; set; }
}
