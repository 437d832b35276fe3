namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Kind of expiring credential: a key credential, a client secret, or a SAML signing certificate of a service principal.
/// </summary>
public enum ApplicationExpirationType
{
    Certificate,
    Password,
    SigningCertificate
}
