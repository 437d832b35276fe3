/*
 * Serves authenticated POST endpoints to list, read, add, update and delete an organization's
 * locations, and to fetch location settings and an Excel report. Most actions call the
 * Organizations proxy and map its types through WebMapper; settings come from LocationsService.
 * Add, update and delete return integer codes, which ApiExceptionHelper.IsError checks and turns
 * into thrown exceptions. A successful add or update re-reads the location through
 * GetOrganizationLocation, so the caller receives the stored record, not its own input.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Shared.File;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class LocationsController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        LocationsService locationsService)
        : ControllerBaseExt(proxies, authorizedUser), ILocationsController
    {
        private readonly LocationsService _locationsService = locationsService;

        [HttpPost]
        public async Task<OrganizationLocationUi[]> GetOrganizationLocations(int orgItemId)
        {
            var locations = await Proxies.Organizations.GetOrganizationLocationsAsync(orgItemId);
            // A null list from the proxy becomes an empty array, so callers never receive null.
            return locations != null ? WebMapper.ToArray<OrganizationLocation, OrganizationLocationUi>(locations, WebMapper.ToOrganizationLocationUi) : [];
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int id)
        {
            // Looks the location up by id alone, without the organization id, and throws if none
            // is found.
            var location = await Proxies.Organizations.GetOrganizationLocationFastAsync(id)
                ?? throw new Exception("Location not found");

            return WebMapper.ToOrganizationLocationUi(location);
        }

        [HttpPost]
        public async Task<int> DeleteOrganizationLocation(int orgItemId, int id)
        {
            var result = await Proxies.Organizations.DeleteOrganizationLocationAsync(orgItemId, id);
            // The delete result is both the success value returned to the caller and the error
            // code checked here.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }

            return result;
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> GetOrganizationLocation(int orgItemId, int id)
        {
            var location = await Proxies.Organizations.GetOrganizationLocationAsync(orgItemId, id)
                ?? throw new Exception("Location not found");

            return WebMapper.ToOrganizationLocationUi(location);
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> AddOrganizationLocation(int orgItemId, OrganizationLocationUi location)
        {
            var data = WebMapper.ToOrganizationLocation(location);
            var result = await Proxies.Organizations.AddOrganizationLocationAsync(orgItemId, data);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }

            // On success, the returned integer is used as the new location's id to reload it. If
            // that reload finds nothing, "Location not found" is thrown even though the add
            // already succeeded.
            var addedEntity = await GetOrganizationLocation(orgItemId, result);
            return addedEntity;
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> UpdateOrganizationLocation(int orgItemId,
            OrganizationLocationUi location)
        {
            var data = WebMapper.ToOrganizationLocation(location);

            var result = await Proxies.Organizations.UpdateOrganizationLocationAsync(orgItemId, data);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }

            // The reload uses the id from the request, not the update's result, which is only
            // checked for errors.
            var updatedEntity = await GetOrganizationLocation(orgItemId, location.Id);
            return updatedEntity;
        }

        [HttpPost]
        public Task<LocationDetailsSettings> GetLocationDetailsSettings(int orgItemId)
        {
            return _locationsService.GetLocationDetailsSettings(orgItemId);
        }
        [HttpPost]
        public async Task<FileInfoForDownload> GetLocationsReportForDownload(int orgItemId)
        {
            // An unknown orgItemId fails here, before the file name is built.
            var org = await Proxies.Organizations.GetOrganizationAsync(orgItemId)
                ?? throw new Exception("Organization not found");
            var data = await Proxies.Organizations.GetLocationsReportExcelDataAsync(orgItemId);
            // The name uses the organization's OrganizationId, not orgItemId; an OrganizationId of
            // 42 gives "LocationsReport_42.xlsx".
            var filename = $"LocationsReport_{org.OrganizationId}.xlsx";
            return new FileInfoForDownload()
            {
                Name = filename,
                Data = data
            };
        }

    }
}
