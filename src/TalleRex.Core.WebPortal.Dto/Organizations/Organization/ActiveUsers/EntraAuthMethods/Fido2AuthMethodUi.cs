/*
 * FIDO2 authentication method, adding the key's display name and model to the base.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class Fido2AuthMethodUi : AuthMethodUi
    {
        public string DisplayName { get; set; }
        public string Model { get; set; }
    }
}
