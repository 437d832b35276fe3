/*
 * Serves HTTP POST endpoints for a Windows agent: it reads and reports device settings, relays
 * Veeam connection details and backup data, and forwards password filter and password-change
 * checks. Each action first authenticates the agent account carried in the request body, then
 * calls the matching operation on the injected proxy provider and returns or discards its result.
 * GetSettings signs in with the account's login and password. The other actions use the
 * service-level access check, and their catch blocks log the error and rethrow it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Settings;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Backup;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;
using TalleRex.EnterpriseServer.Base.PasswordFilter;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    public class WindowsAgentSettingsController : BaseApiController
    {
        public WindowsAgentSettingsController(ApiAuthManager authenticationService, IProxyProvider proxyProvider) : base(proxyProvider, authenticationService)
        {
        }

		/// <summary>
		/// Authenticates with the supplied credentials rather than the service-level check, and has
		/// no catch block that logs failures.
		/// </summary>
		[HttpPost]
		public async Task<IActionResult> GetSettings(AgentAccount model)
		{
			await AuthenticationService.Login(model.Login, model.Password);

			var winSettings = await ProxyProvider.WindowsAgent.GetWinAgentSettingsByDeviceGuidTypeAsync(model.DeviceGuid, model.DeviceTypeOrDefault);

			// Keeps only settings whose Value is set and parses as a boolean and whose
			// AllowUserControl is set. For example, a Value of "yes" is dropped and "True" is
			// kept. Each kept setting is projected with nulls mapped to false.
			return Ok(winSettings.Settings.Where(st => st.Value != null && st.AllowUserControl != null && bool.TryParse(st.Value, out var val)).Select(st => { return new TableSettingInfoModel(){ Name = st.Key, Value = st.BoolValue ?? false, Enabled = st.AllowUserControl ?? false };}));
		}

		[HttpPost]
		public async Task UpdateDeviceSettingsAdLastLoginResult(IndividualDeviceSettingsLastResultModel model)
		{
			try
			{
				// The access check runs before the proxy update, so a rejected account never
				// reaches the device record.
				await AuthenticationService.CheckAccessAllowServiceLevel(model.Account);

				await ProxyProvider.WindowsAgent.UpdateDeviceSettingsAdLastLoginResultAsync(model.Account.DeviceGuid, model.Result, model.Message);
			}
			catch (Exception ex)
			{
				Log.WriteError(ex);
				// A bare throw rethrows the original exception with its stack trace intact, after
				// it has been logged.
				throw;
			}
		}

		[HttpPost]
		public async Task UpdateDeviceSettingsVeeamLastConnectResult(IndividualDeviceSettingsLastResultModel model)
		{
			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model.Account);

				await ProxyProvider.WindowsAgent.UpdateDeviceSettingsVeeamLastConnectResultAsync(model.Account.DeviceGuid, model.Result, model.Message);
			}
			catch (Exception ex)
			{
				Log.WriteError(ex);
				throw;
			}
		}
		
		[HttpPost]
		public async Task<IActionResult> GetVeeamConnectionString(AgentAccount model)
		{
			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model);

				var settings = await ProxyProvider.WindowsAgent.GetDeviceSettingsByGuidAsync(model.DeviceGuid);

				// The connection string is built from the fetched settings object, so it depends
				// on that object being returned for the device GUID.
				return Ok(settings.GetVeeamConnectionString());
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}

		[HttpPost]
		public async Task<IActionResult> GetDeviceSettings(AgentAccount model)
		{
			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model);

				var deviceSettings = await ProxyProvider.WindowsAgent.GetDeviceSettingsByGuidAsync(model.DeviceGuid);

				return Ok(deviceSettings);
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}

		[HttpPost]
		public async Task<IActionResult> SyncBackups(SyncBackupJobsModel model)
		{
			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model.Account);

				// Copies each backup collection and the license expiration date one-to-one from
				// the request into a single package, keyed by the account's device GUID.
				await ProxyProvider.WindowsAgent.SyncBackupsAsync(model.Account.DeviceGuid, new EnterpriseServer.Base.WindowsAgent.BackupPackage()
				{
					Jobs = model.Jobs,
					Sessions	= model.Sessions,
					Storages = model.Storages,
					Objects = model.Objects,
					RestorePoints = model.RestorePoints,
					ActiveObjectGuids = model.ActiveObjectGuids,
					RunningJobs = model.RunningJobs,
					LicenseExpirationDate = model.LicenseExpirationDate
				});

				// Returns a constant 0 as the body once the sync call completes without throwing.
				return Ok(0);
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}

		[HttpPost]
		public async Task<IActionResult> GetBackupTimeMark(AgentAccount model)
		{
			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model);
				
				var result = await ProxyProvider.WindowsAgent.GetBackupTimeMarkAsync(model.DeviceGuid);

				return Ok(result);
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}

		[HttpPost]
		public async Task<IActionResult> PasswordChangeNotify(PasswordFilteringModel model)
		{
			// The log line records the user name and only a fingerprint of the key, and never
			// includes the password.
			Log.WriteInfo($"PasswordChangeNotify [key {SecretFingerprint.Of(model.Key)}]: {model.UserName}");

			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model.Account);

				// Builds the notify request from the model's key, password and user name, and
				// returns the proxy's result unchanged.
				var result = await ProxyProvider.PasswordFilter.PasswordChangeNotifyAsync(new PasswordChangeNotifyRequestModel()
				{
					Key = model.Key,
					Password = model.Password,
					Username = model.UserName
				});

				return Ok(result);
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}

		[HttpPost]
		public async Task<IActionResult> PasswordFilter(PasswordFilteringModel model)
		{
			// Uses the same logging format as PasswordChangeNotify, so the two calls can be told
			// apart only by the prefix.
			Log.WriteInfo($"PasswordFilter [key {SecretFingerprint.Of(model.Key)}]: {model.UserName}");

			try
			{
				await AuthenticationService.CheckAccessAllowServiceLevel(model.Account);

				var result = await ProxyProvider.PasswordFilter.PasswordFilterAsync(new PasswordFilterRequestModel()
				{
					Key = model.Key,
					Password = model.Password,
					Username = model.UserName
				});

				return Ok(result);
			}
			catch (Exception e)
			{
				Log.WriteError(e);
				throw;
			}
		}
	}
}
