/*
 * Key credential types for an application; only asymmetric X.509 certificates are listed.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public enum KeyCredentialsType
    {
        AsymmetricX509Cert
    }
}
