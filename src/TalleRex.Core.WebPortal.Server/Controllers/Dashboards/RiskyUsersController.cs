/*
 * Serves authorized POST endpoints for a risky-users dashboard, each forwarding to a server proxy
 * from the base class and mapping the results into UI DTOs. Risky users and their risk detections
 * come from the Microsoft Online proxy. Per-user blocked state is resolved two ways: on-premises
 * accounts through the Organizations proxy and Entra accounts through batched Microsoft Online
 * lookups. A further endpoint builds a service-request URL template from the policy settings of
 * the effective user's parent account.
 */
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards;

[ApiController]

[Authorize]

[Route("api/Dashboards/[controller]/[action]")]
public class RiskyUsersController : ControllerBaseExt, IRiskyUsersController
{
    private readonly UserSettingsService _userSettingsService;

    private readonly AuthorizedUserProvider _authorizedUser;

    public RiskyUsersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService)
        : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
        _authorizedUser = authorizedUser;
    }

    [HttpPost]
    public async Task<RiskyUserUi[]> GetRiskyUsers(RiskStatusFilterUi filter)
    {
        // The explicit cast converts the UI enum to the server enum by numeric value, so both
        // enums must keep matching member values.
        var risks = await Proxies.MicrosoftOnline.GetActiveRiskyUsersAsync((TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter)filter);
        return risks.ToArray(WebMapper.ToRiskyUserUi);
    }

    [HttpPost]
    public async Task<RiskyUserAdStateUi[]> GetRiskyUsersAdStates(RiskyUserAdStateRequestUi[] requests)
    {
        // Every request starts its lookup concurrently; WhenAll returns results in request order
        // and faults if any single lookup throws.
        var tasks = requests.Select(async r =>
        {
            // An account id of zero is answered as not found without calling the proxy.
            if (r.AccountId == 0)
            {
                return new RiskyUserAdStateUi { AccountId = r.AccountId, AdUserState = AdUserStateUi.AdNotFound };
            }
            var user = await Proxies.Organizations.GetUserGeneralSettingsAsync(r.ItemId, r.AccountId);
            var state = user == null 
                ? AdUserStateUi.AdNotFound 
                : user.Disabled ? AdUserStateUi.AdBlocked : AdUserStateUi.AdUnblocked;
            return new RiskyUserAdStateUi { AccountId = r.AccountId, AdUserState = state };
        });
        return await Task.WhenAll(tasks);
    }

    [HttpPost]
    public async Task<RiskyUserEntraStateUi[]> GetRiskyUsersEntraStates(RiskyUserEntraStateRequestUi[] requests)
    {
        // Requests without an object id go first, followed by the grouped results, so the output
        // order is not the request order.
        var result = new List<RiskyUserEntraStateUi>();

        // 1) AzureObjectId == null
        foreach (var r in requests.Where(r => string.IsNullOrEmpty(r.AzureObjectId)))
        {
            result.Add(new RiskyUserEntraStateUi
            {
                AzureObjectId = r.AzureObjectId,
                EntraUserState = EntraUserStateUi.EntraNotFound
            });
        }

        // 2) группировка по ItemId
        var grouped = requests
            .Where(r => !string.IsNullOrEmpty(r.AzureObjectId))
            .GroupBy(r => r.ItemId);

        // Groups are fetched concurrently with one proxy call per ItemId, passing all of that
        // group's object ids at once.
        var tasks = grouped.Select(async g =>
        {
            var ids = g.Select(r => r.AzureObjectId).ToArray();

            var users = await Proxies.MicrosoftOnline.GetUsersAccountEnabledAsync(
                g.Key,
                ids);

            // карта по objectId
            var userMap = users.ToDictionary(u => u.Id, StringComparer.OrdinalIgnoreCase);

            // Each request in the group gets its own entry, so a repeated object id yields
            // repeated entries.
            return g.Select(r =>
            {
                if (userMap.TryGetValue(r.AzureObjectId, out var u))
                {
                    return new RiskyUserEntraStateUi
                    {
                        AzureObjectId = r.AzureObjectId,
                        EntraUserState = u.AccountEnabled
                            ? EntraUserStateUi.EntraUnblocked
                            : EntraUserStateUi.EntraBlocked,
                        DisplayName = u.DisplayName, 
                        UserPrincipalName = u.UserPrincipalName
                    };
                }

                // не нашли -> NotFound
                return new RiskyUserEntraStateUi
                {
                    AzureObjectId = r.AzureObjectId,
                    EntraUserState = EntraUserStateUi.EntraNotFound
                };
            });
        });

        var groupedResults = await Task.WhenAll(tasks);
        result.AddRange(groupedResults.SelectMany(r => r));
        return result.ToArray();
    }

    [HttpPost]
    public async Task<RiskDetectionUi[]> GetUserRiskHistory(int orgItemId, int accountId)
    {
        var detects = await Proxies.MicrosoftOnline.GetRiskDetectionsForUserAsync(orgItemId, accountId);
        return detects.ToArray(WebMapper.ToRiskDetectionUi);
    }

    [HttpPost]
    public async Task<string> GetConnectWiseUrlTemplate()
    {
        var user = await _authorizedUser.GetEffectiveUser();
        // Space and brand admins read their own settings; any other role reads the settings of its
        // owner account.
        int parentId =
            user.Role == TalleRex.EnterpriseServer.Base.Users.UserRole.SpaceAdmin ||
            user.Role == TalleRex.EnterpriseServer.Base.Users.UserRole.BrandAdmin ? user.Id : user.OwnerId;

        var cwSettings = await _userSettingsService.GetUserSettings(parentId, TalleRex.EnterpriseServer.Base.Users.UserSettings.CONNECT_WISE_POLICY);

        string cwApiUrl = cwSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.CONNECT_WISE_POLICY_API_URL];
        string cwCompanyId = cwSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.CONNECT_WISE_POLICY_COMPANY_ID];

        // WebApiBaseUrl = https://mycwserver/v4_6_release/apis/3.0/..
        // https://mycwserver/services/system_io/Service/fv_sr100_request.rails?service_recid=38217&companyName=mytestserver
        string ticketApiUrlTemplate = string.Join('/',
               (cwApiUrl ?? "").Split('/').Take(4)
            )
            + "/services/system_io/Service/fv_sr100_request.rails?service_recid={0}&companyName=" + cwCompanyId;

        return ticketApiUrlTemplate;
    }
	public async Task RemoveRiskyUser(int orgItemId, int accountId)
    {
        // Closes the risk ticket for the given organization account through the proxy and returns
        // nothing.
        await Proxies.MicrosoftOnline.CloseRiskTicketForOrganizationUserAsync(orgItemId, accountId);
    }
}
