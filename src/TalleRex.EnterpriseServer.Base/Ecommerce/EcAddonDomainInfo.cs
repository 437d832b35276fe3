namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A domain ordered as an add-on of a subscription: registered new, or transferred in with its
/// auth code.
/// </summary>
public class EcAddonDomainInfo
{
    public string Name { get; set; }
    public string AuthCode { get; set; }
    public bool IsTransfer { get; set; }
    public bool IsPrivate { get; set; }
}
