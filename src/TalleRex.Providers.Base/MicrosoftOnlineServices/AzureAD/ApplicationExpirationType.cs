namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The kind of credential that expires: a client secret, a certificate, or a SAML signing
/// certificate of an enterprise application.
/// </summary>
public enum ApplicationExpirationType
{
    Password,
    Certificate,
    SigningCertificate
}
