namespace TalleRex.EnterpriseServer.Base.ExchangeServer;

/// <summary>
/// An account of an organization with the signature group it belongs to.
/// </summary>
public class EmailSignatureGroupAccount
{
    public int AccountId { get; set; }
    public int GroupId { get; set; }
    public string GroupName { get; set; }
}
