/*
 * Reads and writes the ManageEngine SDP policy as user settings stored under
 * UserSettings.MANAGE_ENGINE_SDP_POLICY. Saving writes the posted policy and then reads it back
 * through GetPolicy, so the caller receives what is stored rather than the values it sent.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.ManageEngineSdp
{
	[ApiController]
	[Route("api/Settings/Policies/ManageEngineSdp/[controller]/[action]")]
	[Authorize]
	public class ManageEngineSdpPolicyController : ControllerBaseExt, IManageEngineSdpPolicyController
	{
		/// <summary>
		/// This control is passed with every update to UserSettingsService.UpdateUserSettings.
		/// </summary>
		private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

		private readonly UserSettingsService _userSettingsService;

		public ManageEngineSdpPolicyController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService) : 
			base(proxies, authorizedUser)
		{
            _userSettingsService = userSettingsService;
        }

        [HttpPost]
        public async Task<ManageEngineSdpPolicyUi> GetPolicy(int userId)
        {
            var result = await _userSettingsService.GetUserSettings<ManageEngineSdpPolicyUi>(userId, UserSettings.MANAGE_ENGINE_SDP_POLICY);

            return result;
        }

        [HttpPost]
        public async Task<ManageEngineSdpPolicyUi> SavePolicy(int userId, ManageEngineSdpPolicyUi policy)
        {
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.MANAGE_ENGINE_SDP_POLICY, policy, CurrentControl);

            // Re-reading after the update returns the stored form of the policy.
            var result = await GetPolicy(userId);

            return result;
        }
    }
}
