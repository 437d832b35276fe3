namespace TalleRex.Providers.Base.Core.Web;

/// <summary>
/// Whether a server endpoint asks its clients for a certificate.
/// </summary>
public enum ClientCertificateMode
{
    NoCertificate,
    AllowCertificate,
    RequireCertificate
}
