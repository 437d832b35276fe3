/*
 * Builds the location-detail settings for an organization item by asking the proxy's organizations
 * service two things in turn: whether a manager is required, and which organization the item
 * belongs to.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public class LocationsService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public LocationsService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<LocationDetailsSettings> GetLocationDetailsSettings(int orgItemId)
    {
        var requireManager = await _proxyProvider.Organizations.CheckRequiredManagerAsync(orgItemId);
        // Awaited only after the manager check finishes, so the two remote calls run one after the
        // other; only OrganizationId is taken from the returned object.
        var orgId = await _proxyProvider.Organizations.GetOrganizationAsync(orgItemId);
        return new LocationDetailsSettings
        {
            OrganizationId = orgId.OrganizationId,
            RequireManager = requireManager
        };
    }
}
