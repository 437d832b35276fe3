/*
 * Handles the account area's peer location endpoints. One endpoint reports whether any package
 * directly attached to a user has the hosted locations quota. The others first have
 * CheckRoleAccess confirm that the caller's role may manage peer locations, then either build a
 * peer's location selection model or save the peer's chosen locations. The model combines the
 * peer's current locations with the available organization locations. It keeps only organizations
 * whose cached package context passes the same quota check and groups their locations per
 * organization with check marks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users.PeerLocations;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

[Authorize]
[ApiController]
[Route("api/Account/[controller]/[action]")]
public class PeersLocationsController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    UsersService usersService,
    PeerRoleService peerRoleService,
    PackageContextService packageContextService) : ControllerBaseExt(proxies, authorizedUser), IPeersLocationsController
{
    private readonly UsersService _usersService = usersService;
    private readonly PeerRoleService _peerRoleService = peerRoleService;
    private readonly PackageContextService _packageContextService = packageContextService;

    [HttpPost]
    public async Task<bool> CheckOrganizationLocationsQuota(int userId)
    {
        // Packages are checked in order, and the first one that passes the quota check ends the
        // loop with true. A user with no packages, or with none that pass, gets false.
        var packageIds = await _usersService.GetPackageIdsNoRecurse(userId);
        if (packageIds.Length == 0)
        {
            return false;
        }

        foreach (var packageId in packageIds)
        {
            var ctx = await _packageContextService.GetCachedPackageContext(packageId);
            if (ctx.CheckQuota("HostedSolution.Locations"))
            {
                return true;
            }
        }

        return false;
    }

    [HttpPost]
    public async Task<LocationViewModel> GetPeerLocationModel(int peerId)
    {
        await CheckRoleAccess();
        var peerLocationsInfo = await Proxies.Users.GetUserPeerLocationsAsync(peerId);
        var organizationAvailableLocations = await Proxies.Organizations.GetPeerAvailableOrganizationLocationsAsync(peerId);

        // Null entries and locations with an Id of zero or less are dropped before grouping.
        var allLocations = organizationAvailableLocations
            .Where(o => o != null && o.Id > 0)
            .ToArray();

        var orgIds = allLocations.Select(o => o.ItemId).Distinct().ToArray();
        // Each distinct organization item is fetched once, and the fetches run concurrently.
        // Organizations that come back null are skipped in the next step, so their locations never
        // reach the model.
        var orgs = await Task.WhenAll(orgIds.Select(async o => new { ItemId = o, Org = await Proxies.Organizations.GetOrganizationAsync(o) }));

        var orgPackages = await Task.WhenAll(orgs.Where(o => o.Org != null)
            .Select(async o => new { ItemId = o.ItemId, Context = await _packageContextService.GetCachedPackageContext(o.Org.PackageId) }));
        var availableItems = orgPackages.Where(p => p.Context.CheckQuota("HostedSolution.Locations")).Select(p => p.ItemId).ToArray();

        // Locations are grouped by item id and name. Each location is marked checked when its id
        // is among the peer's current location ids.
        var groups = allLocations.Where(o => availableItems.Contains(o.ItemId)).GroupBy(o => new { o.ItemId, o.ItemName }).ToArray();
        var locationGroups = new List<LocationGroupUi>(groups.Length);
        foreach (var group in groups)
        {
            var locationGroup = new LocationGroupUi
            {
                ItemId = group.Key.ItemId,
                ItemName = group.Key.ItemName,
                Locations = group.Select(l => new LocationUi
                {
                    Id = l.Id,
                    Name = l.LocationName,
                    Checked = peerLocationsInfo.LocationIds.Contains(l.Id),
                }).ToArray()
            };
            // Each group comes from GroupBy and therefore has at least one location. For example,
            // a group with locations 3 and 5, where the peer holds only 3, gets AllChecked false.
            locationGroup.AllChecked = System.Array.TrueForAll(locationGroup.Locations, l => l.Checked);
            locationGroups.Add(locationGroup);
        }

        var model = new LocationViewModel
        {
            AllLocations = peerLocationsInfo.AllLocations,
            Groups = locationGroups.ToArray()
        };
        return model;
    }

    [HttpPost]
    public async Task SavePeerLocations(LocationSubmitModel model)
    {
        await CheckRoleAccess();

        var locations = WebMapper.ToUserPeerLocationsInfo(model);
        var servicePlanId = await Proxies.Users.SetUserPeerLocationsAsync(locations.UserId, locations);
    }

    private async Task CheckRoleAccess()
    {
        // A missing user throws UnauthorizedAccessException. NotAvailable throws
        // ForbiddenAccessException, and any other access level lets the call proceed.
        var ownerUser = await AuthorizedUser.GetUser() ?? throw new System.UnauthorizedAccessException();
        var roleAccess = await _peerRoleService.GetPermAccess(ownerUser, PeerPerm.ManagePeerLocations);
        if (roleAccess == RoleAccessTypeUi.NotAvailable)
        {
            throw new ForbiddenAccessException(PeerPerm.ManagePeerLocations);
        }
    }
}
