/*
 * Serves per-user settings over POST. It reads the account summary letter and IP restriction
 * settings through the Users proxy and saves IP restrictions. On read, an empty IP list is
 * pre-filled with the requesting client's address. On save, bare addresses get a single-host
 * prefix length through CheckFilterIPs before the settings are mapped and sent, and an error code
 * from the proxy is raised as an exception.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    [Authorize]
    public class UserSettingsController : ControllerBaseExt, IUserSettingsController
    {

        public UserSettingsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<AccountSummaryLetter> GetAccountSummaryLetterSettings(int userId)
        {
            var settings = await this.Proxies.Users.GetUserSettingsAsync(userId, "AccountSummaryLetter");
            // When there are no stored settings, the response is null.
            return settings != null ? settings.ToAccountSummaryLetter() : null;
        }

        [HttpPost]
        public async Task<IpRestrictUi> GetIpRestrictSettings(int userId, bool isPeer)
        {
            var settings = await this.Proxies.Users.GetUserSettingsNotInheritedAsync(isPeer, userId, "TalleRexIPRestrictions");
            if (settings != null)
            {
                var ipRestrictUi = settings.ToIpRestrictUi();
                if (string.IsNullOrEmpty(ipRestrictUi.PortalIPAddressRestrictions))
                {
                    // The interpolation turns a null client IP into an empty string, which then
                    // gets /32.
                    string clientIp = $"{HttpRequestHelper.GetClientIP(Request)}";
                    string prefix = !clientIp.Contains(".") && clientIp.Contains(":") ? "/128" : "/32";
                    ipRestrictUi.PortalIPAddressRestrictions = clientIp + prefix + "\r\n";
                }

                return ipRestrictUi;
            }

            return null;
        }

        [HttpPost]
        public async Task UpdateUserSettingsIPRestrictions(IpRestrictUi ipRestrictSetting)
        {
            if (!string.IsNullOrEmpty(ipRestrictSetting.PortalIPAddressRestrictions))
            {
                // Only a non-empty list is normalized; a null or empty list is saved as it is.
                ipRestrictSetting.PortalIPAddressRestrictions = this.CheckFilterIPs(ipRestrictSetting.PortalIPAddressRestrictions);
            }

            var us = ipRestrictSetting.ToUserSettings();
            // The target user id comes from the mapped settings object, not from a separate
            // parameter.
            int result = await this.Proxies.Users.UpdateUserSettingsIPRestrictionsAsync(us.UserId, us);
            if (ApiExceptionHelper.IsError(result))
                throw ApiExceptionHelper.CreateApiException(result);
        }

        private string CheckFilterIPs(string ipAddressRestrictions)
        {
            // Entries can be separated by commas or line breaks. Empty pieces from CRLF pairs or
            // trailing separators are dropped. An entry that already has a slash keeps its prefix,
            // and one with neither a dot nor a colon stays unchanged.
            string[] ips = ipAddressRestrictions.Split(new char[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ips.Length; i++)
            {
                if (!ips[i].Contains("/"))
                {
                    if (ips[i].Contains("."))
                    {
                        ips[i] += "/32";
                    }
                    else if (ips[i].Contains(":"))
                    {
                        ips[i] += "/128";
                    }
                }
            }
            return String.Join(Environment.NewLine, ips);
        }

    }
}
