namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's HostedOrganizationsController, called by the client through its proxy.
    /// </summary>
    public interface IHostedOrganizationsController
    {
        Task<HostedOrgUi[]> GetHostedOrganizations(int packageId, bool recursive);

        Task DeleteOrganization(int orgId, bool leaveUsersInO365);

        Task<int> CreateOrganization(int packageId, OrganizationCreateUi organization);

        Task SetOrganizationDefault(int packageId, int orgId);

        Task<string[]> GetDomains(int packageId);

        Task<bool> IsOneOrgPerSpacePolicyActive(int packageId);
    }
}
