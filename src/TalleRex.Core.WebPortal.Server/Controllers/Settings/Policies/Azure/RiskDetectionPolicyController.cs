/*
 * Exposes authenticated POST endpoints to read and save a user's risk detection policy. Both
 * endpoints delegate to UserSettingsService under the RISK_DETECTION_POLICY key, and
 * RiskDetectionPolicyUi is the stored shape.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure
{
	[Authorize]
	[ApiController]
    [Route("api/Settings/Policies/Azure/[controller]/[action]")]
    public class RiskDetectionPolicyController : ControllerBaseExt, IRiskDetectionPolicyController
	{
		/// <summary>
		/// The field is assigned only in the constructor.
		/// </summary>
		UserSettingsService _userSettingsService;

		public RiskDetectionPolicyController(IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser,
			UserSettingsService userSettingsService) : base(proxies, authorizedUser)
		{
			_userSettingsService = userSettingsService;
		}

		/// <summary>
		/// This control value is passed to UpdateUserSettings on save.
		/// </summary>
		static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;


		[HttpPost]
		public async Task<RiskDetectionPolicyUi> GetRiskDetectionPolicySettings(int userId)
		{
			// The user id comes straight from the request, with no lookup of the user first.
			var settings = await _userSettingsService.GetUserSettings<RiskDetectionPolicyUi>(userId, UserSettings.RISK_DETECTION_POLICY);
			return settings;
		}

		[HttpPost]
		public async Task SaveRiskDetectionPolicySettings(int userId, RiskDetectionPolicyUi policyModel)
		{
			// The whole model is saved under RISK_DETECTION_POLICY for the given user id.
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.RISK_DETECTION_POLICY, policyModel, CurrentControl);
		}
	}
}
