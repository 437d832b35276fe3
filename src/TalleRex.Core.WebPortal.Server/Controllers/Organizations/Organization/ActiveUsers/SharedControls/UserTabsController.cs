/*
 * Supplies the header data and tab list for the active-user editing screens. The header action
 * loads the Exchange account and the organization's Office 365 settings together, derives whether
 * the user has an Exchange Online mailbox reachable with app-only Graph auth, and resolves the
 * service level through ActiveUserEditService. Tab building is delegated wholly to
 * UserTabsService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
    public class UserTabsController : ControllerBaseExt, IUserTabsController
    {
        public UserTabsController(UserTabsService userTabsService, IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ActiveUserEditService activeUserEditService) : base(proxies, authorizedUser)
        {
            _userTabsService = userTabsService;
            _activeUserEditService = activeUserEditService;
        }

        private readonly UserTabsService _userTabsService;
        private readonly ActiveUserEditService _activeUserEditService;

        [HttpPost]
        public async Task<UserDisplayNameServiceLevel> GetUserDisplayNameServiceLevel(int orgItemId, int accountId, int packageId)
        {
            var userTask = Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
            var settingsTask = Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            // Both requests are started before either is awaited, so they run concurrently, and
            // the later awaits only read results that are already complete.
            await Task.WhenAll(userTask, settingsTask);

            var user = await userTask;
            var settings = await settingsTask;

            // App-only Graph access is treated as possible only when the user is an O365 account,
            // the tenant id is set, a tenant application client id exists and the user has a
            // primary email address.
            var isAppOnlyGraphAuth = user.IsO365Account
                && settings.TenantId.HasValue
                && !string.IsNullOrEmpty(settings.TenantApplicationClientId)
                && !string.IsNullOrEmpty(user.PrimaryEmailAddress);
            // The mailbox flag additionally requires an online mailbox account type, so a user
            // without app-only Graph access never reports a mailbox.
            var hasMailboxType = isAppOnlyGraphAuth
                && user.IsO365Account
                && user.AccountType.IsOnlineMailboxType();

            var result = new UserDisplayNameServiceLevel
            {
                DisplayName = user.DisplayName,
                PrimaryEmailAddress = user.PrimaryEmailAddress,
                IsVip = user.IsVIP,
                IsO365Account = user.IsO365Account,
                HasExchangeOnlineMailbox = hasMailboxType,
                ServiceLevel = user.LevelId == 0
                    ? null
                    : await _activeUserEditService.GetServiceLevel(user.LevelId, packageId),
                AppPermissionsReadOnly = settings.AppPermissionsReadOnly,
            };

            return result;
        }

        [HttpPost]
        public async Task<TabItemUi[]> GetUserTabs(int orgItemId, int accountId, int packageId)
        {
            // The service takes packageId first, unlike this action's parameter order, so the
            // arguments are reordered here.
            var result = await _userTabsService.GetUserTabs(packageId, orgItemId, accountId);

            return result;
        }

    }
}
