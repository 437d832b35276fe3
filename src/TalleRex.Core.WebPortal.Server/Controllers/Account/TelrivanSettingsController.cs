using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Telrivan;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

/// <summary>
/// The Telrivan bot page of a hosting space and the home pages' checks of the bot policy. The per-organization
/// switches are the two Telrivan flags of the organization's Microsoft 365 settings; the policy is the effective
/// bot policy of the user (its own or inherited from its owners).
/// </summary>
[Authorize]
[ApiController]
[Route("api/Account/[controller]/[action]")]
public class TelrivanSettingsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
    : ControllerBaseExt(proxies, authorizedUser), ITelrivanSettingsController
{
    [HttpPost]
    public async Task<TelrivanUi> GetTelrivanSettings(int userId, int packageId)
    {
        var model = new TelrivanUi { IsTelrivanServiceEnabled = await IsBotPolicyEnabled(userId) };
        if (!model.IsTelrivanServiceEnabled)
            model.StatusWarning = "The bot policy is not enabled for this account.";

        foreach (var org in await SpaceOrganizations(packageId))
        {
            var settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(org.Id);
            model.TelrivanOrgItemSettings.Add(new TelrivanOrgItemSettings
            {
                OrgId = org.Id,
                OrganizationName = org.Name,
                // No service reports the bot's install state in a tenant, so it is shown as unknown and the
                // switches stay editable.
                IsStatusUnavailable = true,
                InstallTelrivanForAllUsers = settings.InstallTelrivanForAllUsers,
                ConsentTelrivanAppForAllUsers = settings.ConsentTelrivanAppForAllUsers,
            });
        }

        return model;
    }

    [HttpPost]
    public async Task UpdateTelrivanSettings(int userId, int packageId, TelrivanUi telrivan)
    {
        ArgumentNullException.ThrowIfNull(telrivan);
        // Only organizations of this space are written, whatever ids the request carries.
        var orgIds = (await SpaceOrganizations(packageId)).Select(o => o.Id).ToHashSet();

        foreach (var item in telrivan.TelrivanOrgItemSettings.Where(i => orgIds.Contains(i.OrgId)))
        {
            var settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(item.OrgId);
            if (settings.InstallTelrivanForAllUsers == item.InstallTelrivanForAllUsers
                && settings.ConsentTelrivanAppForAllUsers == item.ConsentTelrivanAppForAllUsers)
                continue;

            settings.InstallTelrivanForAllUsers = item.InstallTelrivanForAllUsers;
            settings.ConsentTelrivanAppForAllUsers = item.ConsentTelrivanAppForAllUsers;
            await Proxies.Organizations.UpdateOrganizationO365SettingsAsync(item.OrgId, settings);
        }
    }

    [HttpPost]
    public async Task<bool> IsBotPolicyEnabled(int userId)
    {
        var policy = await Proxies.Users.GetUserSettingsAsync(userId, UserSettings.BOT_POLICY);
        return bool.TryParse(policy?[UserSettings.BOT_POLICY_ENABLED], out var enabled) && enabled;
    }

    /// <summary>
    /// Ticket search (the sentiment widget's source) is configured when the signed-in user's bot policy names the
    /// search endpoint, its key and the ticket index.
    /// </summary>
    [HttpPost]
    public async Task<bool> IsAzureTicketSearchConfigured()
    {
        var user = await AuthorizedUser.GetUser();
        if (user == null)
            return false;

        var policy = await Proxies.Users.GetUserSettingsAsync(user.UserId, UserSettings.BOT_POLICY);
        return policy != null
            && !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT])
            && !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY])
            && !string.IsNullOrWhiteSpace(policy[UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME]);
    }

    private async Task<TalleRex.Providers.Base.HostedSolution.Organization[]> SpaceOrganizations(int packageId) =>
        packageId > 0 ? await Proxies.Organizations.GetOrganizationsAsync(packageId, false) : [];
}
