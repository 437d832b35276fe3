namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A shared access token for Azure Maps, or the error met when asking for one.
/// </summary>
public class AzureMapsSasToken
{
    public string Token { get; set; }
    public DateTime ExpiresOn { get; set; }
    public string Error { get; set; }
}
