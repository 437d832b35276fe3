/*
 * Software OATH authentication method, adding only a secret key string.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class SoftwareOathAuthMethodUi : AuthMethodUi
    {
        public string SecretKey { get; set; }
    }
}
