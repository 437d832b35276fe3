/*
 * Client-side proxy for the organization location endpoints that lists, reads, adds, updates and
 * deletes locations and fetches location settings and a downloadable report. Each call posts to a
 * fixed route prefix joined with the calling method's name and comes as a pair of overloads, the
 * second adding a nullable cancellation token and timeout. A lone id is posted as the bare body,
 * and an id together with a location is wrapped in an anonymous object. Sending and response
 * parsing come from ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Shared.File;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Because it implements ILocationsController, this proxy can stand in for the controller
    /// interface, and its method names must match the server actions since they form the routes.
    /// </summary>
    public class LocationsProxy :ProxyBase<ILocationsController>,ILocationsController
    {
        /// <summary>
        /// Method names are appended right after the slash, so GetOrganizationLocations is posted
        /// to "Organizations/Organization/Locations/GetOrganizationLocations".
        /// </summary>
        private const string LOCATIONS_ROUTE = "Organizations/Organization/Locations/";

        /// <summary>
        /// Like the IP address proxy, it only forwards its dependencies to ProxyBase and holds no
        /// fields.
        /// </summary>
        public LocationsProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        public async Task<OrganizationLocationUi[]> GetOrganizationLocations(int orgItemId)
        {
            return await Post<OrganizationLocationUi[]>(LOCATIONS_ROUTE + nameof(GetOrganizationLocations), orgItemId);
        }

        public async Task<OrganizationLocationUi[]> GetOrganizationLocations(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationLocationUi[]>(LOCATIONS_ROUTE + nameof(GetOrganizationLocations), orgItemId, cancellationToken, timeout);
        }

        public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int id)
        {
            // Only the location id is sent here, whereas GetOrganizationLocation also sends
            // orgItemId in a wrapper object, so the two calls need different server bindings.
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(GetOrganizationLocationFast), id);
        }

        public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(GetOrganizationLocationFast), id, cancellationToken, timeout);
        }

        public async Task<OrganizationLocationUi?> GetOrganizationLocation(int orgItemId, int id)
        {
            // The question mark is only a nullable reference annotation passed as the type
            // argument, and it tells callers to check the result for null.
            return await Post<OrganizationLocationUi?>(LOCATIONS_ROUTE + nameof(GetOrganizationLocation), new { orgItemId, id });
        }

        public async Task<OrganizationLocationUi?> GetOrganizationLocation(int orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationLocationUi?>(LOCATIONS_ROUTE + nameof(GetOrganizationLocation), new { orgItemId, id }, cancellationToken, timeout);
        }

        public async Task<OrganizationLocationUi> AddOrganizationLocation(int orgItemId, OrganizationLocationUi location)
        {
            // The location sent to the server comes back as a separate returned instance, so
            // callers should use the returned object rather than the one they passed in.
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(AddOrganizationLocation), new { orgItemId, location });
        }

        public async Task<OrganizationLocationUi> AddOrganizationLocation(int orgItemId, OrganizationLocationUi location, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(AddOrganizationLocation), new { orgItemId, location }, cancellationToken, timeout);
        }

        public async Task<OrganizationLocationUi> UpdateOrganizationLocation(int orgItemId, OrganizationLocationUi location)
        {
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(UpdateOrganizationLocation), new { orgItemId, location });
        }

        public async Task<OrganizationLocationUi> UpdateOrganizationLocation(int orgItemId, OrganizationLocationUi location, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationLocationUi>(LOCATIONS_ROUTE + nameof(UpdateOrganizationLocation), new { orgItemId, location }, cancellationToken, timeout);
        }

        public async Task<int> DeleteOrganizationLocation(int orgItemId, int id)
        {
            // The int returned by the server is handed back as it is, and this proxy does not
            // interpret it.
            return await Post<int>(LOCATIONS_ROUTE + nameof(DeleteOrganizationLocation), new { orgItemId, id });
        }

        public async Task<int> DeleteOrganizationLocation(int orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>(LOCATIONS_ROUTE + nameof(DeleteOrganizationLocation), new { orgItemId, id }, cancellationToken, timeout);
        }

        public async Task<LocationDetailsSettings> GetLocationDetailsSettings(int orgItemId)
        {
            return await Post<LocationDetailsSettings>(LOCATIONS_ROUTE + nameof(GetLocationDetailsSettings), orgItemId);
        }

        public async Task<LocationDetailsSettings> GetLocationDetailsSettings(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<LocationDetailsSettings>(LOCATIONS_ROUTE + nameof(GetLocationDetailsSettings), orgItemId, cancellationToken, timeout);
        }

        public async Task<FileInfoForDownload> GetLocationsReportForDownload(int orgItemId)
        {
            // This report comes back as a FileInfoForDownload through the plain Post, unlike the
            // IP address Excel report, which returns raw bytes through PostNullable.
            return await Post<FileInfoForDownload>(LOCATIONS_ROUTE + nameof(GetLocationsReportForDownload), orgItemId);
        }

        public async Task<FileInfoForDownload> GetLocationsReportForDownload(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<FileInfoForDownload>(LOCATIONS_ROUTE + nameof(GetLocationsReportForDownload), orgItemId, cancellationToken, timeout);
        }
    }
}
