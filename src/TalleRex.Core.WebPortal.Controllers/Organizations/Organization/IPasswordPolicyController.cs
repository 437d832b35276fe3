namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;

    /// <summary>
    /// Actions of the WebPortal server's PasswordPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IPasswordPolicyController
    {
        Task<OrganizationPasswordSettingsUi> GetOrganizationPasswordSettings(int orgItemId);

        Task UpdateOrganizationPasswordSettings(int orgItemId, OrganizationPasswordSettingsUi passwordPolicySettings);
    }
}
