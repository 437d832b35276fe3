// Stand-in for Microsoft.Web.Administration.SslFlags (the binding's sslFlags attribute).
namespace Microsoft.Web.Administration;

[Flags]
public enum SslFlags
{
    None = 0,
    Sni = 1,
    CentralCertStore = 2,
    DisableHTTP2 = 4,
    DisableOCSPStp = 8,
    DisableQUIC = 16,
    DisableTLS13 = 32,
    DisableLegacyTLS = 64
}
