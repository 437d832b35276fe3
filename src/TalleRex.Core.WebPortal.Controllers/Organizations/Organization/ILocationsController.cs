namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
    using TalleRex.Core.WebPortal.Dto.Shared.File;

    /// <summary>
    /// Actions of the WebPortal server's LocationsController, called by the client through its proxy.
    /// </summary>
    public interface ILocationsController
    {
        Task<OrganizationLocationUi[]> GetOrganizationLocations(int orgItemId);

        Task<OrganizationLocationUi> GetOrganizationLocationFast(int id);

        Task<OrganizationLocationUi?> GetOrganizationLocation(int orgItemId, int id);

        Task<OrganizationLocationUi> AddOrganizationLocation(int orgItemId, OrganizationLocationUi location);

        Task<OrganizationLocationUi> UpdateOrganizationLocation(int orgItemId, OrganizationLocationUi location);

        Task<int> DeleteOrganizationLocation(int orgItemId, int id);

        Task<LocationDetailsSettings> GetLocationDetailsSettings(int orgItemId);

        Task<FileInfoForDownload> GetLocationsReportForDownload(int orgItemId);
    }
}
