/*
 * Reads and saves a user's cloud agreement policy. In both directions it goes through
 * UserSettingsService under the CLOUD_AGREEMENT_POLICY key, with the model passed through
 * unchanged.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Users;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
    /// <summary>
    /// The actions are POSTs under api/Settings/Policies/Azure/AzureAgreementPolicy/{action} and
    /// need an authenticated user.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class AzureAgreementPolicyController : ControllerBaseExt, IAzureAgreementPolicyController
    {
        private readonly UserSettingsService _userSettingsService;

        public AzureAgreementPolicyController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService
            ) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
        }

        [HttpPost]
        public async Task<AgreementPolicyUi> GetAzureAgreementPolicySettings(int userId)
        {
            // The stored settings for userId are deserialized straight into AgreementPolicyUi with
            // no mapping step.
            var result = await _userSettingsService.GetUserSettings<AgreementPolicyUi>(userId, UserSettings.CLOUD_AGREEMENT_POLICY);
            return result;
        }

        [HttpPost]
        public async Task SaveAzureAgreementPolicySettings(int userId, AgreementPolicyUi model)
        {
            // The save also passes Control.UserAccountPolicySettings_EditSettings to
            // UpdateUserSettings, which the read does not.
            await _userSettingsService
                .UpdateUserSettings(userId, UserSettings.CLOUD_AGREEMENT_POLICY, model, Control.UserAccountPolicySettings_EditSettings);
        }
    }
}
