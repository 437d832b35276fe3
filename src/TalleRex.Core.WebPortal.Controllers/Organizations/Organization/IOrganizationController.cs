namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationController
    {
        Task<OrganizationInfoUi> GetOrganizationInfo(int orgItemId);

        Task<OrganizationUi[]> GetAllOrganizations();
    }
}
