/*
 * Windows Hello for Business method, adding display name and model to the base.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class WindowsHelloForBusinessAuthMethodUi : AuthMethodUi
    {
        public string DisplayName { get; set; }
        public string Model { get; set; }
    }
}
