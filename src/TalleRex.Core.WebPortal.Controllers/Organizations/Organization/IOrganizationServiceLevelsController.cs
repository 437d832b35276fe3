namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationServiceLevelsController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationServiceLevelsController
    {
        Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevels();

        Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevelsWithAssignedCount();

        Task<OrganizationServiceLevelUi> GetOrganizationServiceLevel(int orgServiceLevelId);

        Task<OrganizationServiceLevelUi?> GetOrganizationServiceLevelByOrgId(int orgId);

        Task<int> AddOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel);

        Task UpdateOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel);

        Task DeleteOrganizationServiceLevel(int orgServiceLevelId);
    }
}
