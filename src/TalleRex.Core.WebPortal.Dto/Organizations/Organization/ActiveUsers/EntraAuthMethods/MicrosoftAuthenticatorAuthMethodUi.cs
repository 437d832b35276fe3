/*
 * Microsoft Authenticator method, adding display name, device tag and app version to the shared
 * base fields.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class MicrosoftAuthenticatorAuthMethodUi : AuthMethodUi
    {
        public string DisplayName { get; set; }
        public string DeviceTag { get; set; }
        public string PhoneAppVersion { get; set; }
    }
}
