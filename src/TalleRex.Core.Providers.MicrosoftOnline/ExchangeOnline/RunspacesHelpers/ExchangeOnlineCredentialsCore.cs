using System;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

/// <summary>
/// The credentials a runspace is connected with: the caller's credentials completed by the
/// service with the app's certificate (Base64). Disposing it disposes the loaded certificate.
/// </summary>
public class ExchangeOnlineCredentialsCore : ExchangeOnlineCredentials, IDisposable
{
    public string TenantCertificateBase64 { get; set; }

    public void Dispose()
    {
        TenantCertificate?.Dispose();
        TenantCertificate = null;
        GC.SuppressFinalize(this);
    }
}
