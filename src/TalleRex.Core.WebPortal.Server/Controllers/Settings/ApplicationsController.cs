/*
 * Serves the application inventory and Intune app endpoints under
 * api/Settings/Applications/{action}, all behind [Authorize]. Nearly every action forwards its
 * arguments to the WindowsAgent or MicrosoftOnline proxy from the base class and maps the result
 * into UI DTOs; most pass a nullable orgItemId through unchanged. GetApplicationsPaged has its own
 * logic: after fetching a page, it makes a second call to attach risk data by application name.
 * Stored logos are served as cacheable PNGs through the one GET action, and default logos come
 * from embedded resources chosen by app type.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/*
 * Handle client application inventory.
 */
[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class ApplicationsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, DevicesService devicesService)
	: ControllerBaseExt(proxies, authorizedUser), IApplicationsController
{
	/// <summary>
	/// Set from the primary constructor parameter; only GetApplicationDevicesPaged uses it, while
	/// every other action goes through Proxies.
	/// </summary>
	private DevicesService _devicesService = devicesService;

	/*
	 * Get application.
	 */
	[HttpPost]
	public async Task<ApplicationUi?> GetApplication(int? orgItemId, int id)
	{
		// The mapping extension turns the proxy's model into the UI shape; orgItemId may be null
		// and is forwarded as given.
		var app = await Proxies.WindowsAgent.GetApplicationByIdAsync(orgItemId, id);
		return app.ToApplicationUi();
	}

	/*
	 * Get applications paged.
	 */
	[HttpPost]
	public async Task<TablePagedDataUi<ApplicationUi>> GetApplicationsPaged(int? orgItemId, ApplicationsTablePagedFilter filter)
	{
		// The filter fields are passed by position, so their order must match the proxy method's
		// parameter order; swapping PageSize and PageIndex, for example, would still compile.
		var result = await Proxies.WindowsAgent.GetApplicationsPagedAsync(orgItemId,
			filter.IsIntuneAppsOnly,
			filter.PageSize,
			filter.PageIndex,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy);

			// The page is materialized into an array so the enrichment loop below changes the same
			// objects that are returned.
			var data = result.Data.ToArray(a => a.ToApplicationUi());
			
			// Enrich with risk level and group from device app group membership
			var appNames = data
				.Select(a => a.Name ?? string.Empty)
				.Where(n => n.Length > 0)
				.Distinct()
				.ToArray();
			
			// Rows are reduced to distinct non-empty names first, so a page with rows "A", "A" and
			// a null name sends just ["A"]; when no names remain, the second call is skipped.
			if (appNames.Length > 0)
			{
				// One lookup covers the whole page instead of one call per row; the result is
				// keyed by application name.
				var membershipResult = await Proxies.WindowsAgent.GetDeviceAppGroupMembershipByAppNamesAsync(appNames);

				// If the lookup returns null, every row keeps the RiskLevel and RiskGroupName set
				// by the mapper.
				if (membershipResult != null)
				{
					foreach (var app in data)
					{
						// A row is changed only when its name has a key in the result and that
						// entry is non-null; rows that share a name all get the same values.
						if (!string.IsNullOrEmpty(app.Name) && membershipResult.TryGetValue(app.Name, out var membership) && membership != null)
						{
							// The cast copies the underlying numeric value, so the membership risk
							// level and RiskLevelUi must use matching numbers.
							app.RiskLevel = (RiskLevelUi)membership.RiskLevel;
							app.RiskGroupName = membership.GroupName;
						}
					}
				}
			}
			
			// Total comes from the service and counts all matching rows across pages, not just
			// data.Length.
			return new TablePagedDataUi<ApplicationUi>
			{
				Data = data,
				Total = result.Total
			};
	}

	/*
	 * Get application Ids keyed by Intune app Ids.
	 */
	[HttpPost]
	public async Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, List<int> intuneAppIds)
	{
		// The id list is copied into an array for the proxy, and the dictionary is returned as
		// received.
		var result = await Proxies.WindowsAgent.GetApplicationIdsByIntuneAppIdsAsync(orgItemId, intuneAppIds.ToArray());
		return result;
	}

	/*
	 * Get devices with application.
	 */
	[HttpPost]
	public async Task<TablePagedDataUi<ApplicationDeviceUi>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, TableSearchPagedFilter filter)
	{
		// This is the only action that goes through DevicesService instead of calling a proxy
		// directly, so any paging or mapping happens there.
		var result = await _devicesService.GetApplicationDevicesPaged(orgItemId, applicationId, filter);
		return result;
	}

	/*
	 * Export application devices.
	 */
	[HttpPost]
	public async Task<byte[]?> ExportApplicationDevices(int? orgItemId, int applicationId)
	{
		// The exported bytes pass through unchanged, and a null from the proxy reaches the client
		// as a null result.
		var data = await Proxies.WindowsAgent.ExportApplicationDevicesAsync(orgItemId, applicationId);
		return data;
	}

	/*
	 * Export applications.
	 */
	[HttpPost]
	public async Task<byte[]?> ExportApplications(int? orgItemId)
	{
		var data = await Proxies.WindowsAgent.ExportApplicationsAsync(orgItemId);
		return data;
	}

	/*
	 * Intune Apps
	 */
	[HttpPost]
	public async Task<IntuneAppUi?> GetIntuneApp(int? orgItemId, int id)
	{
		var app = await Proxies.MicrosoftOnline.GetIntuneAppAsync(orgItemId, id);
		return app.ToIntuneAppUi();
	}

	/// <summary>
	/// Each item of the proxy's collection is mapped to IntuneAppUi with the selector overload of
	/// ToList.
	/// </summary>
	[HttpPost]
	public async Task<List<IntuneAppUi>?> GetIntuneApps(int? orgItemId)
	{
		var result = await Proxies.MicrosoftOnline.GetIntuneAppsAsync(orgItemId);
		return result.ToList(a => a.ToIntuneAppUi());
	}

	/// <summary>
	/// The UI DTO is converted to the service model before the call; the int the proxy returns goes
	/// back to the caller unchanged.
	/// </summary>
	[HttpPost]
	public async Task<int> CreateIntuneApp(IntuneAppUi intuneApp)
	{
		var intuneAppInfo = intuneApp.ToIntuneApp();
		var result = await Proxies.MicrosoftOnline.CreateIntuneAppAsync(intuneAppInfo);

		return result;
	}

	/// <summary>
	/// Same conversion as CreateIntuneApp; no value is returned.
	/// </summary>
	[HttpPost]
	public async Task UpdateIntuneApp(IntuneAppUi intuneApp)
	{
		var result = intuneApp.ToIntuneApp();
		await Proxies.MicrosoftOnline.UpdateIntuneAppAsync(result);
	}

	[HttpPost]
	public async Task DeleteIntuneApp(int? orgItemId, int id)
	{
		await Proxies.MicrosoftOnline.DeleteIntuneAppAsync(orgItemId, id);
	}

	[HttpPost]
	public async Task DetachIntuneApp(int? orgItemId, int id)
	{
		await Proxies.MicrosoftOnline.DetachIntuneAppAsync(orgItemId, id);
	}

	/// <summary>
	/// updatedOnly is handed to the proxy as given; this action adds no filtering of its own.
	/// </summary>
	[HttpPost]
	public async Task SyncIntuneApps(int? orgItemId, bool updatedOnly)
	{
		await Proxies.MicrosoftOnline.SyncIntuneAppsAsync(orgItemId, updatedOnly);
	}

	[HttpPost]
	public async Task<List<IntuneAppOrgUi>> GetOrgIntuneApps(int? orgItemId)
	{
		var result = await Proxies.MicrosoftOnline.GetOrgIntuneAppsAsync(orgItemId);
		return result.ToList(a => a.ToIntuneAppOrgUi());
	}

	[HttpPost]
	public async Task<List<IntuneAppOrgUi>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId)
	{
		var result = await Proxies.MicrosoftOnline.GetOrgIntuneAppsByAccountIdAsync(orgItemId, accountId);
		return result.ToList(a => a.ToIntuneAppOrgUi());
	}

	[HttpPost]
	public async Task<List<IntuneAppOrgUi>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId)
	{
		var result = await Proxies.MicrosoftOnline.GetOrgIntuneAppsByPolicyIdAsync(orgItemId, profileId);
		return result.ToList(a => a.ToIntuneAppOrgUi());
	}

	/// <summary>
	/// Unlike its organization-scoped neighbours, this lookup takes no orgItemId, only the account
	/// id.
	/// </summary>
	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetAccountIntuneAppMembershipStatuses(int accountId)
	{
		var result = await Proxies.MicrosoftOnline.GetAccountIntuneAppMembershipStatusesAsync(accountId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetIntuneAppAccountMembershipStatusesAsync(orgItemId, intuneAppId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	/// <summary>
	/// Like the account variant, this takes only the profile id, with no orgItemId.
	/// </summary>
	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetPolicyIntuneAppMembershipStatuses(int profileId)
	{
		var result = await Proxies.MicrosoftOnline.GetPolicyIntuneAppMembershipStatusesAsync(profileId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetIntuneAppPolicyMembershipStatusesAsync(orgItemId, intuneAppId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	[HttpPost]
	public async Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetAccountIdsByIntuneAppIdAsync(orgItemId, intuneAppId);
		return result.ToList();
	}

	/// <summary>
	/// The account id list is converted to an array and passed with the app id; what the proxy does
	/// with ids not in the list is decided there.
	/// </summary>
	[HttpPost]
	public async Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppUsersAsync(orgItemId, intuneAppId, accountIds.ToArray());
	}

	[HttpPost]
	public async Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppsForAccountAsync(orgItemId, accountId, appIds.ToArray());
	}

	/// <summary>
	/// The same list-to-array forwarding as the other Save actions, here with policy ids.
	/// </summary>
	[HttpPost]
	public async Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppPoliciesAsync(orgItemId, intuneAppId, policyIds.ToArray());
	}

	[HttpPost]
	public async Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppsForPolicyAsync(orgItemId, profileId, appIds.ToArray());
	}

	[HttpPost]
	public async Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetPolicyIdsByIntuneAppIdAsync(orgItemId, intuneAppId);
		return result.ToList();
	}

	[HttpPost]
	public async Task<List<IntuneAppOrgUi>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId)
	{
		var result = await Proxies.MicrosoftOnline.GetOrgIntuneAppsByDeviceSettingIdAsync(orgItemId, settingId);
		return result.ToList(a => a.ToIntuneAppOrgUi());
	}

	[HttpPost]
	public async Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetDeviceSettingIdsByIntuneAppIdAsync(orgItemId, intuneAppId);
		return result.ToList();
	}

	/// <summary>
	/// Forwards device setting ids as an array, in the same way as the other Save actions.
	/// </summary>
	[HttpPost]
	public async Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppDeviceSettingsAsync(orgItemId, intuneAppId, settingIds.ToArray());
	}

	[HttpPost]
	public async Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds)
	{
		await Proxies.MicrosoftOnline.SaveIntuneAppsForDeviceSettingAsync(orgItemId, settingId, appIds.ToArray());
	}

	/// <summary>
	/// Takes only the setting id, with no orgItemId.
	/// </summary>
	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId)
	{
		var result = await Proxies.MicrosoftOnline.GetDeviceSettingIntuneAppMembershipStatusesAsync(settingId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	[HttpPost]
	public async Task<List<IntuneAppMembershipStatusUi>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId)
	{
		var result = await Proxies.MicrosoftOnline.GetIntuneAppDeviceSettingMembershipStatusesAsync(orgItemId, intuneAppId);
		return result.ToList(a => a.ToIntuneAppMembershipStatusUi());
	}

	/* Intune App Logo management */

	/// <summary>
	/// Checks whether the Intune app logo feature is enabled.
	/// </summary>
	[HttpPost]
	public async Task<bool> IsIntuneAppLogoEnabled()
	{
		var result = await Proxies.MicrosoftOnline.IsIntuneAppLogoEnabledAsync();
		return result;
	}

	/// <summary>
	/// Upload a logo for an Intune application and return the resulting status string.
	/// </summary>
	[HttpPost]
	public async Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo)
	{
		// Here orgItemId is a non-nullable int, unlike most actions, so the caller must supply
		// one; the proxy's string is returned as is.
		var result = await Proxies.MicrosoftOnline.SetIntuneAppLogoAsync(orgItemId, intuneAppId, logo);
		return result;
	}

	/// <summary>
	/// Returns the Intune app logo image, or a 404 if not available.
	/// </summary>
	[HttpGet]
	public async Task<IActionResult> IntuneAppLogo(int intuneAppId)
	{
		var logo = await Proxies.MicrosoftOnline.GetIntuneAppLogoAsync(intuneAppId);
		// A null or zero-length logo both produce 404, so the client never gets an empty image
		// body.
		if (logo == null || logo.Length == 0)
		{
			return NotFound();
		}

		// Lets the browser reuse the image for 3600 seconds; "private" keeps shared caches from
		// storing it.
		Response.Headers.CacheControl = "private, max-age=3600";
		// The content type is always image/png, whatever bytes were stored.
		return File(logo, "image/png");
	}

	/// <summary>
	/// Returns the embedded default logo PNG bytes for the given app type, or null if none.
	/// </summary>
	[HttpPost]
	public async Task<byte[]?> GetDefaultIntuneAppLogo(IntuneAppTypeUi appType)
	{
		// An app type with no entry in DefaultLogoEmbeddedResources falls through to the null
		// return.
		if (DefaultLogoEmbeddedResources.TryGetValue(appType, out var resourceName))
		{
			// The lookup uses the manifest resource name from the map; a name missing from the
			// assembly yields a null stream and so a null result.
			using var stream = typeof(ApplicationsController).Assembly.GetManifestResourceStream(resourceName);
			if (stream != null)
			{
				using var ms = new System.IO.MemoryStream();
				// The whole resource is copied into memory so the bytes can be returned after the
				// stream is disposed.
				await stream.CopyToAsync(ms);
				return ms.ToArray();
			}
		}
		return null;
	}

	/// <summary>
	/// Maps each IntuneAppTypeUi to the embedded resource name containing its default PNG logo.
	/// </summary>
	private static readonly Dictionary<IntuneAppTypeUi, string> DefaultLogoEmbeddedResources = new()
	{
		{ IntuneAppTypeUi.WinApp, "TalleRex.Core.WebPortal.Server.Resources.Intune.win_app_logo.png" },
		{ IntuneAppTypeUi.Win365, "TalleRex.Core.WebPortal.Server.Resources.Intune.microsoft365_logo.png" },
		{ IntuneAppTypeUi.WinAppAutopilot, "TalleRex.Core.WebPortal.Server.Resources.Intune.sytera_autopilot_logo.png" },
		{ IntuneAppTypeUi.WinAppAutopilotBeta, "TalleRex.Core.WebPortal.Server.Resources.Intune.sytera_autopilot_logo.png" },
		{ IntuneAppTypeUi.PureviewInfoProtection, "TalleRex.Core.WebPortal.Server.Resources.Intune.purview_logo.png" },
		{ IntuneAppTypeUi.WinAppHuntress, "TalleRex.Core.WebPortal.Server.Resources.Intune.huntress_logo.png" },
	};
}
