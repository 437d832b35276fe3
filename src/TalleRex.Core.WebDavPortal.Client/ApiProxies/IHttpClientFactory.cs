namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Supplies the HttpClient the proxies use; this is the portal's own interface, not the framework
/// one.
/// </summary>
public interface IHttpClientFactory
{
    HttpClient CreateClient();
}
