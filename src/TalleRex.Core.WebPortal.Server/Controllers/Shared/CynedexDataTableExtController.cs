/*
 * Returns the signed-in user's preferred number of grid rows per page, read from their
 * display-preference settings, falling back to 15 when the settings are absent or the stored value
 * is not an integer.
 */
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class CynedexDataTableExtController : ControllerBaseExt, ICynedexDataTableExtController
    {
        const int ItemsPerPageDefault = 15;

        public CynedexDataTableExtController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<int> GetItemsPerPageUserSetting()
        {
            var user = await AuthorizedUser.GetUser();
            // The null-forgiving user access relies on the class-level Authorize attribute having
            // admitted only an authenticated caller.
            var displayPreferences = await Proxies.Users.GetUserSettingsAsync(user!.UserId, UserSettings.DISPLAY_PREFS);

            if (displayPreferences is not null)
            {
                // A stored "20" yields 20, while "abc" fails TryParse and yields the default of
                // 15.
                return int.TryParse(displayPreferences[UserSettings.GRID_ITEMS], out var itemCount)
                    ? itemCount
                    : ItemsPerPageDefault;
            }

            return ItemsPerPageDefault;
        }
    }
}
