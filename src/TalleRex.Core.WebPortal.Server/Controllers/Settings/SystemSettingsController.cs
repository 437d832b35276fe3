/*
 * Serves settings lookups to the web portal: whether IP geolocation is enabled, geolocation data
 * for an IP, an Azure Maps token, the client IP filter check and the dashboard warning percentage.
 * Each POST action awaits one proxy call. Geolocation data and the map token are converted to UI
 * objects by the web mapper before they are returned. The percentage is parsed from a stored
 * setting, and the other results are returned as the proxy gives them.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[ApiController]
[Route("api/Settings/[controller]/[action]")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class SystemSettingsController:
	ControllerBaseExt, ISystemSettingsController
{
	public SystemSettingsController(
		IProxyProvider proxies,
		AuthorizedUserProvider authorizedUser)
		:base(proxies, authorizedUser)
	{ }

	[HttpPost]
	public async Task<bool> CheckIfIpGeolocationApiEnabled()
	{
		var result = await Proxies.Servers.CheckIfIpGeolocationAPIEnabledAsync();
		return result;
	}

	[HttpPost]
	public async Task<TalleRex.Core.WebPortal.Dto.Settings.IpGeolocationDataUi> GetIpGeolocationDataFromDb(string externalIp)
	{
		var resultDb = await Proxies.Servers.GetIpGeolocationAsync(externalIp);
		var resultUI = TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToIpGeolocationDataUi(resultDb);
		return resultUI;
	}

	[HttpPost]
	public async Task<TalleRex.Core.WebPortal.Dto.Settings.AzureMapsTokenUi> GetAzureMapsToken()
	{
		var resultDb = await Proxies.Servers.GetAzureMapsSasTokenAsync();
		var resultUI = TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToAzureMapsTokenUi(resultDb);
		return resultUI;
	}

	[HttpPost]
	public async Task<bool> CheckClientIpFilterSettings()
	{
		var result = await Proxies.System.CheckClientIpFilterSettingsAsync();
		return result;
	}

	[HttpPost]
	public async Task<double> GetUpdateDashboardWarningMessagePercentage()
	{
		var systemSettings = await Proxies.System.GetSystemSettingsAsync("UpdateDashboardSettings");

		// Returns 0 when the settings group is null, or the value is empty or not a number: "abc"
		// gives 0, while "75.5" gives 75.5. The one-argument TryParse reads the number using the
		// current culture.
		if (systemSettings != null 
			&& !string.IsNullOrEmpty(systemSettings["UpdateDashboardWarningMessagePercentage"])
			&& double.TryParse(
				systemSettings["UpdateDashboardWarningMessagePercentage"], out double value))
		{
			return value;
		}

		return 0;
	}
}
