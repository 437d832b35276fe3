namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's GdapPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IGdapPolicyController
    {
        Task<DirectoryRoleUi[]> GetDirectoryRoles();

        Task<SecurityGroupUi[]> GetPartnerSecurityGroups();

        Task<GdapPolicyUi> GetAzureGdapPolicySettings(int userId);

        Task<GdapPolicies> GetAzureGdapPoliciesSettings(int userId);

        Task SaveAzureGdapPolicySettings(int userId, GdapPolicyUi policyModel);

        Task SaveAzureGdapPoliciesSettings(int userId, GdapPolicies policyModel);
    }
}
