/*
 * Reads and saves the MS SQL and MySQL database policies of a user through UserSettingsService.
 * Each Get fetches the stored policy from the database-servers proxy and passes it with userId to
 * GetUserSettings to build the UI model. Each Save writes the model under its own UserSettings key
 * with CurrentControl, then calls the matching Get, so the client receives the settings as stored
 * rather than its own input. Only the MySQL save checks the username length first.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
	[ApiController]
	[Route("api/Settings/Policies/[controller]/[action]")]
	[Authorize]
	public class DatabasePoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
		UserSettingsService userSettingsService)
		: ControllerBaseExt(proxies, authorizedUser), IDatabasePoliciesController
	{
		/// <summary>
		/// Upper bound for the MySQL username policy's MaxLength: 40 itself is accepted, 41 is
		/// rejected.
		/// </summary>
		private const int MySQL_USERNAME_MAX_LENGTH = 40;

		private readonly UserSettingsService _userSettingsService = userSettingsService;

		/// <summary>
		/// Passed to every UpdateUserSettings call in this controller as the control tied to the
		/// change.
		/// </summary>
		private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

		[HttpPost]
		public async Task<DatabasePolicyUi> GetMsSqlPolicySettings(int userId)
		{
			var result = await _userSettingsService.GetUserSettings<DatabasePolicyUi>(userId,
				await Proxies.DatabaseServers.GetMsSqlPolicyAsync(userId));

			return result;
		}

		[HttpPost]
		public async Task<DatabasePolicyUi> SaveMsSqlPolicySettings(int userId, DatabasePolicyUi policyModel)
		{
			// The write must finish before the re-read below, or the response could show the old
			// policy.
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.MSSQL_POLICY, policyModel, CurrentControl);
			var result = await GetMsSqlPolicySettings(userId);

			return result;
		}

		[HttpPost]
		public async Task<DatabasePolicyUi> GetMySqlPolicySettings(int userId)
		{
			var result = await _userSettingsService.GetUserSettings<DatabasePolicyUi>(userId,
				await Proxies.DatabaseServers.GetMySqlPolicyAsync(userId));

			return result;
		}

		[HttpPost]
		public async Task<DatabasePolicyUi> SaveMySqlPolicySettings(int userId, DatabasePolicyUi policyModel)
		{
			// policyModel and its UserNamePolicy must be non-null, since both are dereferenced
			// before anything is saved.
			if (policyModel.UserNamePolicy.MaxLength > MySQL_USERNAME_MAX_LENGTH)
			{
				// Throwing here stops the request before UpdateUserSettings, so a rejected policy
				// is never written; the caption fills the limit, 40, into the localized warning
				// text.
				throw new ApiException(new ApiError
				{
					Caption = string.Format(this.Localize("Warning.MySQL_USERNAME_MAX_LENGTH"),
						MySQL_USERNAME_MAX_LENGTH),
					Message = this.Localize("WarningDescription.MySQL_USERNAME_MAX_LENGTH")
				});
			}

			await _userSettingsService.UpdateUserSettings(userId, UserSettings.MYSQL_POLICY, policyModel, CurrentControl);
			var result = await GetMySqlPolicySettings(userId);

			return result;
		}
	}
}
