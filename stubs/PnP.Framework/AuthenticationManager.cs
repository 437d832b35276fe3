// Stand-in for PnP Framework (package PnP.Framework), the helpers over the SharePoint Online client object model: the real
// one talks to SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the
// project's own code (SharePointOnlineApiClient, ConvertCentre) so that this code runs, over the stand-in of the client
// object model (stubs/Microsoft.SharePointOnline.CSOM): no connection is made and nothing is answered but what the objects hold.
using System.Security.Cryptography.X509Certificates;
using Microsoft.SharePoint.Client;

namespace PnP.Framework;

/// <summary>Opens contexts to sites as an Entra ID application signing in with a certificate.</summary>
public class AuthenticationManager
{
    public AuthenticationManager(string clientId, X509Certificate2 certificate, string tenantId)
    {
        ClientId = clientId;
        Certificate = certificate;
        TenantId = tenantId;
    }

    public string ClientId { get; }
    public X509Certificate2 Certificate { get; }
    public string TenantId { get; }

    public ClientContext GetContext(string siteUrl)
    {
        ArgumentException.ThrowIfNullOrEmpty(siteUrl);
        return new ClientContext(siteUrl);
    }
}
