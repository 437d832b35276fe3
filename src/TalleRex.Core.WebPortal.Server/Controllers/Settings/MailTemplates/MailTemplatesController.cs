/*
 * Serves the mail-template settings screens through authenticated POST endpoints that work out a
 * target user and hand that user's id to MailTemplatesService. A null selectedUserId means the
 * signed-in user; any other value is looked up through the users proxy. The global CSS and footer
 * endpoints first check a license quota and return null when it is absent or zero, so callers must
 * accept a null result. The template list has no such check.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.MailTemplates
{
    [ApiController]
    [Route("api/Settings/MailTemplates/[controller]/[action]")]
    [Authorize]
    public class MailTemplatesController : ControllerBaseExt, IMailTemplatesController
    {
        /// <summary>
        /// Supplies template groups and the global CSS and footer items for a given user id.
        /// </summary>
        readonly MailTemplatesService _mailTemplatesService;

        public MailTemplatesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, MailTemplatesService mailTemplatesService) : base(proxies, authorizedUser)
        {
            _mailTemplatesService = mailTemplatesService;
        }

        /// <summary>
        /// Returns the template groups for the selected user from the awaited service call, with no
        /// quota check.
        /// </summary>
        [HttpPost]
        public async Task<IEnumerable<SettingsMailTemplateGroupUi>> GetMailTemplatesAll(int? selectedUserId)
        {
            // For example, selectedUserId 42 loads user 42 and passes its UserId, while null uses
            // the authorized user.
            var selectedUser = selectedUserId == null ? await AuthorizedUser.GetUser() : await Proxies.Users.GetUserByIdAsync(selectedUserId.Value);

            var result = await _mailTemplatesService.GetMailTemplatesAsync(selectedUser.UserId);

            return result;
        }

        [HttpPost]
        public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalCssSettings(int? selectedUserId)
        {
            // The quota is checked before any user lookup, so an unlicensed request returns null
            // without resolving the user.
            var policy = await Proxies.Packages.GetLicenseQuotaAsync("OS.BrandingPolicyImagesAllow");

            // A missing quota and an allocated value of 0 both mean not allowed, and any nonzero
            // value lets the request through.
            if (policy == null || policy.QuotaAllocatedValue==0)
            {
                return null;
            }
            var selectedUser = selectedUserId == null ? await AuthorizedUser.GetUser() : await Proxies.Users.GetUserByIdAsync(selectedUserId.Value);

            // The service call is synchronous here, unlike the awaited call in
            // GetMailTemplatesAll.
            var result = _mailTemplatesService.GetMailTemplatesGlobalCssSettings(selectedUser.UserId);

            return result;
        }

        [HttpPost]
        public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalFooterSettings(int? selectedUserId)
        {
            // This is the same quota name as the CSS endpoint, so footer and CSS settings are
            // enabled or disabled together.
            var policy = await Proxies.Packages.GetLicenseQuotaAsync("OS.BrandingPolicyImagesAllow");

            if (policy == null || policy.QuotaAllocatedValue==0)
            {
                return null;
            }

            var selectedUser = selectedUserId == null ? await AuthorizedUser.GetUser() : await Proxies.Users.GetUserByIdAsync(selectedUserId.Value);

            var result = _mailTemplatesService.GetMailTemplatesGlobalFooterSettings(selectedUser.UserId);

            return result;
        }
    }
}
