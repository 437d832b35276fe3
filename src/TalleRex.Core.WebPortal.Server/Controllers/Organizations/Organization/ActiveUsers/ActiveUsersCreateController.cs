/*
 * Serves the POST endpoints used while creating an organization user: submitting the new user,
 * loading creation options, and reading a user's stored dates and a service level's license
 * settings. Create and GetOptions hand off to ActiveUsersCreateService, and the rest query
 * Proxies.Organizations directly.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

[ApiController]
[Authorize]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class ActiveUsersCreateController : ControllerBaseExt, IActiveUsersCreateController
{
    private readonly ActiveUsersCreateService _activeUsersCreateService;

    public ActiveUsersCreateController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        ActiveUsersCreateService activeUsersCreateService
        ) : base(proxies, authorizedUser)
    {
        _activeUsersCreateService = activeUsersCreateService;
    }

    [HttpPost]
    public Task<string[]> Create(OrgUserCreationModel model)
    {
        // The service task is returned without awaiting, so its result or failure passes straight
        // to the caller.
        var result = _activeUsersCreateService.CreateNewUser(model);
        return result;
    }

    [HttpPost]
    public Task<OrgUserCreationOptions> GetOptions(int orgItemId, int packageId, int accountId)
    {
        var result = _activeUsersCreateService.GetOrgUserCreationOptions(orgItemId, packageId, accountId);
        return result;
    }
    [HttpPost]
    public async Task<OrgUserDates> GetOrganizationUserDates(int accountId)
    {
        // A non-positive account id returns an OrgUserDates with default values and makes no proxy
        // call.
        if (accountId <= 0)
        {
            return new OrgUserDates();
        }

        // The two date properties are fetched one after the other, each by its own awaited call.
        return new OrgUserDates
        {
            BirthDate = await Proxies.Organizations.GetOrganizationUserDatePropertyAsync(accountId, UserProperty.BirthDate),
            HireDate = await Proxies.Organizations.GetOrganizationUserDatePropertyAsync(accountId, UserProperty.HireDate)
        };
    }

    [HttpPost]
    public async Task<string[]> GetServiceLevelLicensesWithUpgrades(int serviceLevelId)
    {
        var serviceLevel = await Proxies.Organizations.GetSupportServiceLevelAsync(serviceLevelId);
        // A null service level yields an empty array rather than an exception.
        if (serviceLevel is null)
        {
            return Array.Empty<string>();
        }

        // LINQ's ToArray copies the offers into a new array, so the caller does not share the
        // service level's collection.
        return serviceLevel.LicenseOffersWithUpgrades.ToArray();
    }

    [HttpPost]
    public async Task<bool> IsEnforceLicenseAssignment(int serviceLevelId)
    {
        var serviceLevel = await Proxies.Organizations.GetSupportServiceLevelAsync(serviceLevelId);

        return serviceLevel.EnforceLicenseAssignment;
    }
}
