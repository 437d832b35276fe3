/*
 * Serves an organization's device-management web API. Nearly every action is an HttpPost handler
 * that forwards its arguments to a remote proxy taken from the base controller's Proxies, mostly
 * WindowsAgent, and converts the results to UI DTOs through WebMapper. Device tables, device
 * details, telemetry, settings models and policy reports are handed to DevicesService instead. The
 * class holds no mutable state beyond its injected services. Where order matters, Log Analytics
 * actions check the caller's permission and the workspace's organization before acting, asset
 * linking validates before it writes, and device settings hide stored passwords on read and
 * rebuild them from the UseExisting flags on write.
 */
using System.Collections;
using System.Data;
using System.Globalization;
using Microsoft.ApplicationInsights;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// [Authorize] on the class applies to every action shown, so callers must be authenticated.
/// [controller] and [action] make each route end in Devices/ followed by the method name, for
/// example .../Devices/RebootDevice. The proxies and authorizedUser arguments go to
/// ControllerBaseExt, which supplies the Proxies and AuthorizedUser members used throughout.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class DevicesController(
	Common.IProxyProvider proxies,
	AuthorizedUserProvider authorizedUser,
	Services.Organizations.Organization.DevicesService devicesService,
	PackageContextService packageContextService,
	PeerRoleService peerRoleService,
	TelemetrySettingsProvider telemetrySettings,
	IServiceScopeFactory scopeFactory,
	ILogger<DevicesController> telemetryLogger)
	: ControllerBaseExt(proxies, authorizedUser), IDevicesController
{
	/// <summary>
	/// Primary-constructor arguments are copied into readonly fields. DevicesService backs the
	/// device grid, device detail, telemetry, settings-model and policy-report actions.
	/// </summary>
	private readonly Services.Organizations.Organization.DevicesService _devicesService = devicesService;
	private readonly PackageContextService _packageContextService = packageContextService;
	private readonly PeerRoleService _peerRoleService = peerRoleService;
	/// <summary>
	/// The settings provider, scope factory and logger are used together by
	/// GetLiveTelemetryProblem, which passes the last two to EnsureLoadedAsync before it reads the
	/// status.
	/// </summary>
	private readonly TelemetrySettingsProvider _telemetrySettings = telemetrySettings;
	private readonly IServiceScopeFactory _scopeFactory = scopeFactory;
	private readonly ILogger<DevicesController> _telemetryLogger = telemetryLogger;

	/// <summary>
	/// Takes several organization item ids in one request and maps the single returned entity list
	/// to OrgEntitiesUi, element by element.
	/// </summary>
	[HttpPost]
	public async Task<OrgEntitiesUi[]> GetAllOrgDevices(int[] orgItemIds)
	{
		var entities = await Proxies.WindowsAgent.GetAllOrgDevicesAsync(orgItemIds);
		return entities.ToArray(WebMapper.ToOrgEntitiesUi);
	}

	[HttpPost]
	public async Task<int> GetOrgDevicesCount(int orgItemId)
	{
		var count = await Proxies.WindowsAgent.GetDevicesCountByOrgItemIdAsync(orgItemId);
		return count;
	}

	/// <summary>
	/// All row building happens in DevicesService.GetDeviseRows; this action returns its paged
	/// result unchanged.
	/// </summary>
	[HttpPost]
	public async Task<TablePagedDataUi<DeviceRow>> GetDevicesPaged(DeviceTablePagedFilter filter)
	{
		var rows = await _devicesService.GetDeviseRows(filter);
		return rows;
	}

	[HttpPost]
	public async Task<OrganizationLocationUi[]> GetDevicesOrgLocations(DeviceTablePagedFilter filter)
	{
		// The location list is built from the same DeviceTablePagedFilter type the device grid
		// sends, converted by ToDevicesFilter rather than the paged variant.
		var locations = await Proxies.WindowsAgent.GetDevicesOrgLocationsAsync(filter.ToDevicesFilter());
		return locations.ToArray(WebMapper.ToOrganizationLocationUi);
	}

	[HttpPost]
	public async Task<TablePagedDataUi<SettingsPageDeviceRow>> GetSettingsPageDevicesPaged(DeviceTablePagedFilter filter)
	{
		// Fetches one page through ToDevicesFilterPaged, maps it and then fills ConnectStatus.
		// Total is paged.Count from the proxy, not the number of rows on this page.
		var paged = await Proxies.WindowsAgent.GetDevicesPagedByFilterAsync(filter.ToDevicesFilterPaged());
		var rows = paged.Items.ToArray(WebMapper.ToSettingsPageDeviceRow);

		// Each row's status is awaited before the next starts, so a page of 25 rows makes 25
		// sequential GetDeviceConnectStatus calls. DeviceType is converted to the server enum with
		// MapEnum first.
		foreach (var row in rows)
		{
			row.ConnectStatus = await _devicesService.GetDeviceConnectStatus(row.ItemId, row.SettingId, row.DeviceType.MapEnum<DeviceType>(), row.LastHeartbeat);
		}

		return new TablePagedDataUi<SettingsPageDeviceRow> { Data = rows, Total = paged.Count };
	}

	[HttpPost]
	public async Task<DeviceFiltersModel> GetDevicesFilters(DeviceTablePagedFilter filter)
	{
		// A null filter is rejected with ArgumentNullException before any service call is made.
		ArgumentNullException.ThrowIfNull(filter);

		var columnName = filter.FilterColumn switch
		{
			null => null,
			"CurrentUser" => TablePagedFilterHelper.MapPropertyToDb<DeviceInfo>(["CurrentUser", "DeviceUser"]),
			_ => TablePagedFilterHelper.MapPropertyToDb<DeviceInfo>([filter.FilterColumn])
		};

		// The filter values come from DevicesService.GetFilterList, which receives the whole
		// filter object.
		var result = await _devicesService.GetFilterList(filter);
		return result;
	}

	[HttpPost]
	public async Task<DeviceFiltersModel> GetDevicesStatusCount(DeviceTablePagedFilter filter)
	{
		// Same null guard as GetDevicesFilters; the counting itself is done by
		// DevicesService.GetDevicesStatusCount.
		ArgumentNullException.ThrowIfNull(filter);

		var result = await _devicesService.GetDevicesStatusCount(filter);
		return result;
	}

	[HttpPost]
	public async Task<string> GetLatestAgentVersionNumber()
	{
		var version = await Proxies.WindowsAgent.GetLatestAgentVersionNumberAsync();
		return version;
	}

	[HttpPost]
	public async Task SetFriendlyName(int deviceId, string friendlyName)
	{
		await Proxies.WindowsAgent.SetFriendlyNameAsync(deviceId, friendlyName);
	}

	/// <summary>
	/// The report builders below return the finished file as a byte array. Directory and fileName
	/// are handed to the proxy untouched, and the controller itself writes nothing to disk.
	/// </summary>
	[HttpPost]
	public async Task<byte[]> GenerateMissingUpdatesReportFile(int orgItemId, int packageId, string directory, string fileName)
	{
		var file = await Proxies.WindowsAgent.GenerateMissingUpdatesReportFileAsync(orgItemId, packageId, directory, fileName);
		return file;
	}

	[HttpPost]
	public async Task<byte[]> GenerateDevicesSoftwareReportFile(int orgItemId, int packageId, string directory, string fileName)
	{
		var file = await Proxies.WindowsAgent.GenerateDevicesSoftwareReportFileAsync(orgItemId, packageId, directory, fileName);
		return file;
	}

	[HttpPost]
	public async Task<byte[]> GenerateUnknownLocationsDevicesReportFile(int orgItemId, int packageId, string directory, string fileName)
	{
		var file = await Proxies.WindowsAgent.GenerateUnknownLocationsDevicesReportFileAsync(orgItemId, packageId, directory, fileName);
		return file;
	}

	/// <summary>
	/// This variant also forwards excludeDeviceStorage, organizationLocationId and groupByLocation
	/// exactly as received.
	/// </summary>
	[HttpPost]
	public async Task<byte[]> GenerateDevicesReportFile(int orgItemId, int packageId, string directory, string fileName, bool excludeDeviceStorage, int organizationLocationId, bool groupByLocation)
	{
		var file = await Proxies.WindowsAgent.GenerateDevicesReportFileAsync(orgItemId, packageId, directory, fileName, excludeDeviceStorage, organizationLocationId, groupByLocation);
		return file;
	}

	[HttpPost]
	public async Task<byte[]> GenerateDevicesLocalUsersReportExcel(int orgItemId)
	{
		var file = await Proxies.WindowsAgent.GenerateDevicesLocalUsersReportExcelAsync(orgItemId);
		return file;
	}

	/// <summary>
	/// The stored credentials for the item are mapped to DeviceUserlessCredentialsUi and returned
	/// to the caller.
	/// </summary>
	[HttpPost]
	public async Task<DeviceUserlessCredentialsUi> GetUserlessKey(int itemId)
	{
		var userlessCredentials = await Proxies.WindowsAgent.GetUserlessKeyAsync(itemId);
		return WebMapper.ToDeviceUserlessCredentialsUi(userlessCredentials);
	}

	/// <summary>
	/// The UI lifetime value is translated with MapEnum into UserlessKeyLifetime before the renewal
	/// request is sent.
	/// </summary>
	[HttpPost]
	public async Task RenewUserlessKey(int orgItemId, UserlessKeyLifetimeUi lifetime)
	{
		await Proxies.WindowsAgent.RenewUserlessKeyAsync(orgItemId, lifetime.MapEnum<UserlessKeyLifetime>());
	}

	[HttpPost]
	public async Task<string> GetDownloadAgentUrl()
	{
		var url = await Proxies.WindowsAgent.GetDownloadAgentUrlAsync();
		return url;
	}

	/// <summary>
	/// Device commands that return an int pass the proxy's value back unchanged; the controller
	/// does not interpret it.
	/// </summary>
	[HttpPost]
	public async Task<int> RebootDevice(int deviceId)
	{
		var result = await Proxies.WindowsAgent.RebootDeviceAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<int> ResetAipSettings(int deviceId)
	{
		var result = await Proxies.WindowsAgent.ResetAipSettingsAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task RunWindowsDiskCleanup(int deviceId)
	{
		await Proxies.WindowsAgent.RunWindowsDiskCleanupAsync(deviceId);
	}

	/// <summary>
	/// The UI profile is cast to DiagnosticCollectionProfile by numeric value, so both enums must
	/// keep matching numbers. ticketId may be null and is forwarded as is.
	/// </summary>
	[HttpPost]
	public async Task SendLogs(string email, int deviceId, DiagnosticCollectionProfileUi profile, bool generateDiagnosis, string complaint, int? ticketId)
	{
		await Proxies.WindowsAgent.SendLogsAsync(email, deviceId, (DiagnosticCollectionProfile)profile, generateDiagnosis, complaint, ticketId);
	}

	/// <summary>
	/// A null, empty or whitespace complaint is sent as null; for example, "   " becomes null. A
	/// null recommendation is returned as null rather than mapped.
	/// </summary>
	[HttpPost]
	public async Task<DiagnosticProfileRecommendationUi> GetRecommendedDiagnosticProfile(int deviceId, string complaint)
	{
		var recommendation = await Proxies.WindowsAgent.GetRecommendedDiagnosticProfileAsync(deviceId, string.IsNullOrWhiteSpace(complaint) ? null : complaint);
		return recommendation == null ? null : WebMapper.ToDiagnosticProfileRecommendationUi(recommendation);
	}

	[HttpPost]
	public async Task ReinstallScreenConnectClient(int deviceId)
	{
		await Proxies.WindowsAgent.ReinstallScreenConnectClientAsync(deviceId);
	}

	[HttpPost]
	public async Task UnmapDrives(int deviceId)
	{
		await Proxies.WindowsAgent.UnmapDrivesAsync(deviceId);
	}

	[HttpPost]
	public async Task RemapDrives(int deviceId)
	{
		await Proxies.WindowsAgent.RemapDrivesAsync(deviceId);
	}

	[HttpPost]
	public async Task<int> InstallUpdates(int deviceId)
	{
		var result = await Proxies.WindowsAgent.InstallUpdatesAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<int> HideWindowsUpdate(int deviceId, string updateTitle)
	{
		var result = await Proxies.WindowsAgent.HideWindowsUpdateAsync(deviceId, updateTitle);
		return result;
	}

	[HttpPost]
	public async Task RemediateWindowsUpdate(int deviceId)
	{
		await Proxies.WindowsAgent.RemediateWindowsUpdateAsync(deviceId);
	}

	[HttpPost]
	public async Task RebuildWmiRepository(int deviceId)
	{
		await Proxies.WindowsAgent.RebuildWmiRepositoryAsync(deviceId);
	}

	[HttpPost]
	public async Task RecheckCloudUpdateStatus(int deviceId)
	{
		await Proxies.WindowsAgent.RecheckCloudUpdateStatusAsync(deviceId);
	}

	[HttpPost]
	public async Task<int> SendDeleteDeviceCommand(int deviceId)
	{
		var result = await Proxies.WindowsAgent.SendDeleteDeviceCommandAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<int> UpdateAgent(int deviceId)
	{
		var result = await Proxies.WindowsAgent.UpdateAgentAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<int> RepairSettings(int deviceId)
	{
		var result = await Proxies.WindowsAgent.RepairSettingsAsync(deviceId);
		return result;
	}

	/// <summary>
	/// The proxy returns tabular data. CreateDataReader walks it, ToWinAgentSettingsModelList
	/// builds the models, and the result is copied into an array. A null itemId is forwarded as
	/// null.
	/// </summary>
	[HttpPost]
	public async Task<WinAgentSettingsModel[]> GetWinAgentSettingsDataSource(int? itemId)
	{
		var data = await Proxies.WindowsAgent.GetWinAgentSettingsDataSourceAsync(itemId);
		return data.CreateDataReader().ToWinAgentSettingsModelList().ToArray();
	}

	[HttpPost]
	public async Task SetDeviceWinAgentSettings(int deviceId, int? settingId)
	{
		await Proxies.WindowsAgent.SetDeviceWinAgentSettingsAsync(deviceId, settingId);
	}

	/// <summary>
	/// setLocationByUser defaults to true, so a client that omits it sends true to the proxy.
	/// </summary>
	[HttpPost]
	public async Task UpdateDeviceOrgLocationById(int deviceId, int? organizationLocationId, bool setLocationByUser = true)
	{
		await Proxies.WindowsAgent.UpdateDeviceOrgLocationByIdAsync(deviceId, organizationLocationId, setLocationByUser);
	}

	[HttpPost]
	public async Task UpdateDeviceDisableIpBasedLocation(int deviceId, bool disableIpBasedLocation)
	{
		await Proxies.WindowsAgent.UpdateDeviceDisableIpBasedLocationAsync(deviceId, disableIpBasedLocation);
	}

	/// <summary>
	/// The caller's remote IP address is read from the HTTP connection and passed to the service.
	/// When the address is null, an empty string is sent in its place.
	/// </summary>
	[HttpPost]
	public async Task<string> GetScreenConnectUrl(int deviceId, Guid deviceGuid, string screenConnectId)
	{
		var url = await _devicesService.GetScreenConnectFrameUrl(deviceId, deviceGuid, screenConnectId,
			Request.HttpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty);

		return url;
	}

	[HttpPost]
	public async Task<DeviceUserInfoUi[]> GetDeviceUsers(int deviceId, int itemId)
	{
		var users = await Proxies.WindowsAgent.GetDeviceUsersAsync(deviceId, itemId);
		return users.ToArray(WebMapper.ToDeviceUserInfoUi);
	}

	/// <summary>
	/// The lookup by guid, id and packageId is done by DevicesService.GetDevice.
	/// FillAssetPropertiesByDeviceId and GetAssetDraftByDevice call this action directly with
	/// withInfo true to get the DeviceInfoUi their property paths read.
	/// </summary>
	[HttpPost]
	public async Task<DeviceInfoUi> GetDevice(Guid guid, int id, int packageId, bool withInfo)
	{
		var info = await _devicesService.GetDevice(guid, id, packageId, withInfo);
		return info;
	}

	[HttpPost]
	public async Task<FirewallStatusUi> GetDeviceFirewallStatus(int deviceId)
	{
		var result = await _devicesService.GetFirewallInfo(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<TelemetryInfoUi[]> GetTelemetry(int deviceId, TelemetryPeriod? telemetryPeriod)
	{
		var result = await _devicesService.GetTelemetryInfo(deviceId, telemetryPeriod);
		return result;
	}

	/// <summary>
	/// EnsureLoadedAsync has to finish before GetStatus so the status reflects the loaded settings.
	/// The action returns null when telemetry is configured and the status message otherwise, so
	/// any non-null result is a problem description.
	/// </summary>
	[HttpPost]
	public async Task<string> GetLiveTelemetryProblem()
	{
		await _telemetrySettings.EnsureLoadedAsync(_scopeFactory, _telemetryLogger);
		var status = _telemetrySettings.GetStatus();
		return status.IsConfigured ? null : status.Message;
	}

	[HttpPost]
	public async Task<ScreenConnectTelemetryUi[]> GetTimeLineTelemetryData(Guid deviceGuid, string sessionId, TelemetryPeriod? telemetryPeriod)
	{
		var result = await _devicesService.GetTimeLineTelemetryData(deviceGuid, sessionId, telemetryPeriod);
		return result;
	}

	/// <summary>
	/// Each dictionary entry becomes one TwinProperty with the same key and value, and an empty
	/// dictionary sends an empty array. A null dictionary makes Select throw ArgumentNullException.
	/// </summary>
	[HttpPost]
	public async Task UpdateIoTDesiredProperties(int deviceId, Dictionary<string, string> properties)
	{
		await Proxies.WindowsAgent.UpdateIoTDesiredProperiesAsync(deviceId, properties.Select(x => new TwinProperty(x.Key, x.Value)).ToArray());
	}

	/// <summary>
	/// The UI command is translated with MapEnum into the server-side FirewallCommand enum, which
	/// the alias-free full name selects.
	/// </summary>
	[HttpPost]
	public async Task SendFirewallCommand(int deviceId, FirewallCommandUi firewallCommand)
	{
		await Proxies.WindowsAgent.SendFirewallCommandAsync(deviceId, firewallCommand.MapEnum<EnterpriseServer.Base.WindowsAgent.Base.FirewallCommand>());
	}

	/// <summary>
	/// Maps the stored settings to the UI model, then replaces the three stored passwords with
	/// flags so the values do not leave the server.
	/// </summary>
	[HttpPost]
	public async Task<DeviceSettingsUi> GetDeviceSettings(int deviceId)
	{
		var deviceSettings = await Proxies.WindowsAgent.GetDeviceSettingsAsync(deviceId);
		var settings = WebMapper.ToDeviceSettingsUi(deviceSettings);
		// A stored password turns its UseExisting flag on, and a flag that was already true stays
		// true. For example, AdPass "x" with UseExistingAdPass false yields true. The three
		// password fields are then set to null, so the response carries flags but no password
		// values.
		settings.UseExistingAdPass |= !string.IsNullOrEmpty(settings.AdPass);
		settings.UseExistingVeeamPass |= !string.IsNullOrEmpty(settings.VeeamPass);
		settings.UseExistingVeeamO365ApiPass |= !string.IsNullOrEmpty(settings.VeeamO365ApiPass);
		settings.AdPass = null;
		settings.VeeamPass = null;
		settings.VeeamO365ApiPass = null;
		return settings;
	}

	[HttpPost]
	public async Task<BackupReportPolicyUi> GetDeviceBackupReportPolicy(int deviceId)
	{
		var backupReportPolicy = await Proxies.WindowsAgent.GetDeviceBackupReportPolicyAsync(deviceId);
		// Pass-through to the proxy followed by WebMapper conversion; the policy lookup itself is
		// keyed only by deviceId.
		return WebMapper.ToBackupReportPolicyUi(backupReportPolicy);
	}

	[HttpPost]
	public async Task<DeviceAutoDeepDivePolicyUi> GetDeviceAutoDeepDivePolicy(int deviceId)
	{
		var deviceAutoDeepDivePolicy = await Proxies.WindowsAgent.GetDeviceAutoDeepDivePolicyAsync(deviceId);
		return WebMapper.ToDeviceAutoDeepDivePolicyUi(deviceAutoDeepDivePolicy);
	}

	[HttpPost]
	public async Task<bool> AnyMappedRemoteAdUser(int deviceId)
	{
		var result = await Proxies.WindowsAgent.AnyMappedRemoteAdUserAsync(deviceId);
		return result;
	}

	/// <summary>
	/// Maps the UI model and then overwrites the password fields and flags from the original UI
	/// values, reversing what GetDeviceSettings did on the way out.
	/// </summary>
	[HttpPost]
	public async Task SetDeviceSettings(int deviceId, DeviceSettingsUi settings)
	{
		var deviceSettings = WebMapper.ToDeviceSettings(settings);
		// For each password: a set flag with an empty field means keep the stored one, so null is
		// sent and the flag stays true. A typed password is sent and clears the flag. A clear flag
		// with an empty field sends that empty value with the flag false. For example,
		// UseExistingVeeamPass true with VeeamPass "new" sends "new" and false.
		deviceSettings.AdPass = settings.UseExistingAdPass && string.IsNullOrEmpty(settings.AdPass) ? null : settings.AdPass;
		deviceSettings.VeeamPass = settings.UseExistingVeeamPass && string.IsNullOrEmpty(settings.VeeamPass) ? null : settings.VeeamPass;
		deviceSettings.VeeamO365ApiPass = settings.UseExistingVeeamO365ApiPass && string.IsNullOrEmpty(settings.VeeamO365ApiPass) ? null : settings.VeeamO365ApiPass;

		deviceSettings.UseExistingAdPass = settings.UseExistingAdPass && string.IsNullOrEmpty(settings.AdPass);
		deviceSettings.UseExistingVeeamPass = settings.UseExistingVeeamPass && string.IsNullOrEmpty(settings.VeeamPass);
		deviceSettings.UseExistingVeeamO365ApiPass = settings.UseExistingVeeamO365ApiPass && string.IsNullOrEmpty(settings.VeeamO365ApiPass);
		await Proxies.WindowsAgent.SetDeviceSettingsAsync(deviceId, deviceSettings);
	}

	[HttpPost]
	public async Task ResetVeeamCheckpoint(int deviceId)
	{
		await Proxies.WindowsAgent.ResetVeeamCheckpointAsync(deviceId);
	}

	[HttpPost]
	public async Task ForceVeeamSync(int deviceId)
	{
		await Proxies.WindowsAgent.ForceVeeamSyncAsync(deviceId);
	}

	[HttpPost]
	public async Task<TablePagedDataUi<DeviceLocalUserUi>> DeviceLocalUsersPaged(DeviceLocalUsersPagedFilter filter)
	{
		// Skips PageIndex * PageSize rows and takes PageSize, so page 2 with 25 rows starts at row
		// 50. FilterValue is wrapped in percent signs, so "adm" is sent as "%adm%" and a null
		// value as "%%". FilterColumn and OrderBy go through without database mapping.
		var paged = await Proxies.WindowsAgent.GetDeviceLocalUsersAsync(filter.DeviceId, filter.FilterColumn, "%" + filter.FilterValue + "%", filter.OrderBy, filter.PageIndex * filter.PageSize, filter.PageSize);

		return new TablePagedDataUi<DeviceLocalUserUi>
		{
			Total = paged.Count,
			Data = paged.Items.ToArray(WebMapper.ToDeviceLocalUserUi)
		};
	}

	[HttpPost]
	public async Task<TablePagedDataUi<DeviceLocalGroupRow>> DeviceLocalGroupsPaged(DeviceLocalGroupsPagedFilter filter)
	{
		// A null filter throws ArgumentNullException before the columns are chosen.
		ArgumentNullException.ThrowIfNull(filter);
		string[] columns;
		// With no FilterColumn the search spans Name, Description and Status; otherwise only the
		// named column is used. Either list is translated to database column names by
		// MapPropertyToDb.
		if (string.IsNullOrEmpty(filter.FilterColumn))
		{
			columns = [
				"Name",
				"Description",
				"Status"
			];
		}
		else
		{
			columns = [
				filter.FilterColumn
			];
		}

		// Here FilterValue is passed without percent signs, and a null OrderBy stays null instead
		// of being mapped. The offset is PageIndex * PageSize, as in DeviceLocalUsersPaged.
		var paged = await Proxies.WindowsAgent.GetDeviceLocalGroupsAsync(filter.DeviceId, TablePagedFilterHelper.MapPropertyToDb<DeviceLocalGroupRow>(columns), filter.FilterValue, filter.OrderBy is null ? null : TablePagedFilterHelper.MapOrderToDb<DeviceLocalGroupRow>(filter.OrderBy), filter.PageIndex * filter.PageSize, filter.PageSize);

		return new TablePagedDataUi<DeviceLocalGroupRow>
		{
			Total = paged.Count,
			Data = paged.Items.ToArray(WebMapper.ToDeviceLocalGroupRow)
		};
	}

	[HttpPost]
	public async Task DeleteLocalGroupCommand(Guid groupId)
	{
		await Proxies.WindowsAgent.DeleteLocalGroupCommandAsync(groupId);
	}


	[HttpPost]
	public async Task<DeviceLocalGroupUi> GetDeviceLocalGroup(Guid groupId)
	{
		// Fetches one local group by its Guid and maps it to DeviceLocalGroupUi.
		var group = await Proxies.WindowsAgent.GetDeviceLocalGroupAsync(groupId);
		return WebMapper.ToDeviceLocalGroupUi(group);
	}

	[HttpPost]
	public async Task UpdateLocalGroupCommand(DeviceLocalGroupUi model)
	{
		// The edited group is mapped back to the server type before the update command is sent.
		await Proxies.WindowsAgent.UpdateLocalGroupCommandAsync(WebMapper.ToDeviceLocalGroup(model));
	}

	[HttpPost]
	public async Task DeleteLocalUserCommand(Guid userId)
	{
		await Proxies.WindowsAgent.DeleteLocalUserCommandAsync(userId);
	}

	[HttpPost]
	public async Task UpdateLocalUserCommand(DeviceLocalUserUi user)
	{
		// The UI user goes through ToDeviceLocalUserToUpdate, a separate mapper from the one used
		// for reading users.
		await Proxies.WindowsAgent.UpdateLocalUserCommandAsync(WebMapper.ToDeviceLocalUserToUpdate(user));
	}

	[HttpPost]
	public async Task<string[]> GetDeviceLocalGroupNamesForUser(Guid userId)
	{
		var items = await Proxies.WindowsAgent.GetDeviceLocalGroupsForUserAsync(userId);
		
		// Only each group's Name is returned; the other group fields are dropped.
		return items.Select(x => x.Name).ToArray();
	}

	[HttpPost]
	public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUserNamesForGroup(Guid groupId)
	{
		var items = await Proxies.WindowsAgent.GetDeviceUsersForLocalGroupAsync(groupId);

		return items.ToArray(WebMapper.ToDeviceLocalUserListItem);
	}

	[HttpPost]
	public async Task<DeviceLocalUserUi> GetDeviceLocalUser(Guid userId)
	{
		var deviceUser = await Proxies.WindowsAgent.GetDeviceLocalUserAsync(userId);
		return WebMapper.ToDeviceLocalUserUi(deviceUser);
	}

	[HttpPost]
	public async Task<DeviceLocalUserListItem[]> GetDeviceLocalUsers(int deviceId)
	{
		// int.MaxValue as the page size with offset 0 requests every row in one page. The three
		// empty strings fill the filter column, value and order arguments, and only the Items are
		// mapped.
		const int maxRows = int.MaxValue;
		var paged = await Proxies.WindowsAgent.GetDeviceLocalUsersAsync(deviceId, string.Empty, string.Empty, string.Empty, 0, maxRows);
		return paged.Items.ToArray(WebMapper.ToDeviceLocalUserListItem);
	}

	[HttpPost]
	public async Task ResetPasswordLocalUserCommand(Guid userId, string password)
	{
		await Proxies.WindowsAgent.ResetPasswordLocalUserCommandAsync(userId, password);
	}

	[HttpPost]
	public async Task UpdateDeviceExclusionReasonData(int deviceId, bool excludeFromIntuneCompliance, string exclusionReason, int updatedBy)
	{
		await Proxies.WindowsAgent.UpdateDeviceExclusionReasonDataAsync(deviceId, excludeFromIntuneCompliance, exclusionReason, updatedBy);
	}

	[HttpPost]
	public async Task RenameDevice(int deviceId, string name)
	{
		await Proxies.WindowsAgent.RenameDeviceAsync(deviceId, name);
	}

	[HttpPost]
	public async Task DeleteWinAgentSettings(int settingId)
	{
		await Proxies.WindowsAgent.DeleteWinAgentSettingsAsync(settingId);
	}

	/// <summary>
	/// Unlike its neighbours, this call goes to the MicrosoftOnline proxy, scoped by organization
	/// and template id.
	/// </summary>
	[HttpPost]
	public async Task DeleteDeviceProfileGroups(int orgItemId, int templateId)
	{
		await Proxies.MicrosoftOnline.DeleteDeviceProfileGroupsAsync(orgItemId, templateId);
	}

	[HttpPost]
	public async Task ResetWinAgentSettings(int itemId, int settingId)
	{
		await Proxies.WindowsAgent.ResetWinAgentSettingsAsync(itemId, settingId);
	}

	/// <summary>
	/// id, itemId and copyFromId go to DevicesService.GetSettingsModel, which builds the whole
	/// settings model.
	/// </summary>
	[HttpPost]
	public async Task<WinAgentSettingsUi> GetWinAgentSettings(int id, int itemId, int copyFromId)
	{
		var result = await _devicesService.GetSettingsModel(id, itemId, copyFromId);
		return result;
	}

	/// <summary>
	/// DevicesService.SaveSingleDevice takes the arguments in a different order (id, model, itemId,
	/// packageId, copyFromId); its int result is passed back.
	/// </summary>
	[HttpPost]
	public async Task<int> SaveWinAgentSettings(int id, int? itemId, int copyFromId, WinAgentSettingsUi model, int packageId)
	{
		var result = await _devicesService.SaveSingleDevice(id, model, itemId, packageId, copyFromId);
		return result;
	}

	[HttpPost]
	public async Task AddIotSchedule()
	{
		// Builds an enabled Interval schedule for the SCHEDULE_TASK_AZURE_IOT_MESSAGES task with
		// fixed interval, execution-time and time-window values. The same task id is repeated on
		// its single parameter.
		var schedule = new ScheduleInfo
		{
			Enabled = true,
			PackageId = 1,
			ScheduleName = "IoT Messages Processing",
			TaskId = "SCHEDULE_TASK_AZURE_IOT_MESSAGES",
			ScheduleType = ScheduleType.Interval,
			Interval = 600,
			MaxExecutionTime = 600,
			Priority = SchedulePriority.Normal,
			MonthDay = 1,
			WeekDays = ScheduleWeekDays.Monday,
			FromTime = new DateTime(2000, 1, 1),
			ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
			StartTime = new DateTime(2000, 1, 1),
			Parameters =
			[
				new ScheduleTaskParameterInfo
				{
					// START_DATE is DateTime.MinValue formatted with the "G" pattern of the
					// server's current culture, so its text depends on that culture.
					TaskId = "SCHEDULE_TASK_AZURE_IOT_MESSAGES",
					DataType = ScheduleTaskParameterType.DateTypeString,
					ParameterId = "START_DATE",
					ParameterValue = DateTime.MinValue.ToString("G")
				}
			]
		};
		// The scheduler's result value is checked with IsError. An error result is turned into an
		// exception by CreateApiException and thrown, so the action fails instead of completing.
		var result = await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
		if (ApiExceptionHelper.IsError(result))
		{
			throw ApiExceptionHelper.CreateApiException(result);
		}
	}

	[HttpPost]
	public async Task<AzureLogAnalyticsWorkspaceUi[]> GetAzureLogAnalyticsWorkspaces(int orgItemId)
	{
		// Secret fields are masked by AzureLogAnalyticsSecrets.Hide before the array is sent, and
		// the array Hide returns is the response.
		var workspaces = await Proxies.WindowsAgent.GetAzureLogAnalyticsWorkspacesAsync(orgItemId);
		return AzureLogAnalyticsSecrets.Hide(workspaces.ToArray(WebMapper.ToAzureLogAnalyticsWorkspaceUi));
	}

	[HttpPost]
	public async Task<bool> IsLogAnalyticsPolicyEnabled()
	{
		var enabled = await Proxies.WindowsAgent.IsLogAnalyticsPolicyEnabledAsync();
		return enabled;
	}

	[HttpPost]
	public async Task<Location[]> GetDevicesLocations(DeviceTablePagedFilter filter, bool showOrgName = false)
	{
		var locations = await _devicesService.GetDevicesLocations(filter, showOrgName);
		return locations;
	}

	[HttpPost]
	public async Task DeleteAzureLogAnalyticsWorkspace(int orgItemId, int id)
	{
		// Checks run in order: Uninstall permission, loading the workspace by id, and confirming
		// it belongs to orgItemId. A failed check throws ForbiddenAccessException before the
		// delete call is reached.
		await EnsureAzureLogAnalyticsPermission(RoleAccessTypeUi.Uninstall);
		var workspace = await Proxies.WindowsAgent.GetAzureLogAnalyticsWorkspaceAsync(id);
		EnsureAzureLogAnalyticsWorkspaceOwnership(workspace, orgItemId);

		await Proxies.WindowsAgent.DeleteAzureLogAnalyticsWorkspaceAsync(id);
	}

	[HttpPost]
	public async Task<AzureLogAnalyticsWorkspaceUi> GetAzureLogAnalyticsWorkspace(int orgItemId, int id)
	{
		// Same permission-then-ownership sequence with Read access; the mapped DTO then has its
		// secrets hidden in place before it is returned.
		await EnsureAzureLogAnalyticsPermission(RoleAccessTypeUi.Read);
		var workspace = await Proxies.WindowsAgent.GetAzureLogAnalyticsWorkspaceAsync(id);
		EnsureAzureLogAnalyticsWorkspaceOwnership(workspace, orgItemId);
		var workspaceUi = workspace.ToAzureLogAnalyticsWorkspaceUi();
		AzureLogAnalyticsSecrets.Hide(workspaceUi);
		return workspaceUi;
	}

	[HttpPost]
	public async Task<int> SaveAzureLogAnalyticsWorkspace(int orgItemId, AzureLogAnalyticsWorkspaceUi model)
	{
		// An Id above zero means an update and needs Write permission; zero or below means a new
		// workspace and needs Create.
		await EnsureAzureLogAnalyticsPermission(model.Id > 0 ? RoleAccessTypeUi.Write : RoleAccessTypeUi.Create);
		var mappedModel = model.ToAzureLogAnalyticsWorkspace();
		// ItemId is overwritten with the orgItemId argument, so the saved workspace is tied to
		// that organization whatever the model carried.
		mappedModel.ItemId = orgItemId;

		if (mappedModel.Id > 0)
		{
			// For an update, the stored workspace must exist and belong to orgItemId. Restore then
			// receives the incoming model, the mapped model and the stored workspace, the
			// counterpart of Hide on the read paths. The update is sent and the existing Id
			// returned.
			var existingWorkspace = await Proxies.WindowsAgent.GetAzureLogAnalyticsWorkspaceAsync(mappedModel.Id);
			EnsureAzureLogAnalyticsWorkspaceOwnership(existingWorkspace, orgItemId);
			AzureLogAnalyticsSecrets.Restore(model, mappedModel, existingWorkspace);
			await Proxies.WindowsAgent.UpdateAzureLogAnalyticsWorkspaceAsync(mappedModel);
			return mappedModel.Id;
		}

		// New workspaces get their id from the create call's result.
		var result = await Proxies.WindowsAgent.CreateAzureLogAnalyticsWorkspaceAsync(mappedModel);
		return result;
	}

	/// <summary>
	/// A missing workspace and one owned by another organization throw the same
	/// ForbiddenAccessException, so the caller cannot tell the two cases apart.
	/// </summary>
	private static void EnsureAzureLogAnalyticsWorkspaceOwnership(AzureLogAnalyticsWorkspace workspace, int orgItemId)
	{
		if (workspace == null || workspace.ItemId != orgItemId)
		{
			throw new ForbiddenAccessException("Access to the requested Azure Monitor is forbidden.");
		}
	}

	/// <summary>
	/// Loads the signed-in user and asks PeerRoleService for the ManagedDevices_AzureLogAnalytics
	/// permission at the requested access level. Without it, a ForbiddenAccessException naming that
	/// permission is thrown.
	/// </summary>
	private async Task EnsureAzureLogAnalyticsPermission(RoleAccessTypeUi access)
	{
		var user = await AuthorizedUser.GetUser();
		var hasPerm = await _peerRoleService.HasPerm(user, PeerPerm.ManagedDevices_AzureLogAnalytics, access, false);
		if (!hasPerm)
		{
			throw new ForbiddenAccessException(PeerPerm.ManagedDevices_AzureLogAnalytics);
		}
	}

	[HttpPost]
	public async Task SendMissingUpdatesReport(string email)
	{
		// Queues a one-time SCHEDULE_TASK_DEVICES_REPORT run with the given email, ORGANIZATION_ID
		// "0" and three Bool-typed parameters written as the text "true". StartTime is one minute
		// after the server's local clock, from DateTime.Now.
		var scheduleInfo = new ScheduleInfo
		{
			Parameters =
			[
				new ScheduleTaskParameterInfo { TaskId = "SCHEDULE_TASK_DEVICES_REPORT", DataType = ScheduleTaskParameterType.DateTypeString, ParameterId = "EMAIL", ParameterValue = email },
				new ScheduleTaskParameterInfo { TaskId = "SCHEDULE_TASK_DEVICES_REPORT", DataType = ScheduleTaskParameterType.DateTypeString, ParameterId = "ORGANIZATION_ID", ParameterValue = "0" },
				new ScheduleTaskParameterInfo { TaskId = "SCHEDULE_TASK_DEVICES_REPORT", DataType = ScheduleTaskParameterType.Bool, ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION", ParameterValue = "true" },
				new ScheduleTaskParameterInfo { TaskId = "SCHEDULE_TASK_DEVICES_REPORT", DataType = ScheduleTaskParameterType.Bool, ParameterId = "MISSING_UPDATES", ParameterValue = "true" },
				new ScheduleTaskParameterInfo { TaskId = "SCHEDULE_TASK_DEVICES_REPORT", DataType = ScheduleTaskParameterType.Bool, ParameterId = "NOT_MEETING_SLA", ParameterValue = "true" }
			],
			PackageId = 1,
			TaskId = "SCHEDULE_TASK_DEVICES_REPORT",
			ScheduleName = "Send Devices Missing Report",
			ScheduleType = ScheduleType.Once,
			FromTime = new DateTime(2000, 1, 1),
			ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
			Interval = 3600,
			StartTime = DateTime.Now.AddMinutes(1),
			MaxExecutionTime = 86400,
			Priority = SchedulePriority.Normal,
			Enabled = true,
			MonthDay = 1,
			WeekDays = ScheduleWeekDays.Monday,
			HistoriesNumber = 0,
			ScheduleId = 0
		};

		// Error results are rethrown as an API exception, as in AddIotSchedule.
		var result = await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(scheduleInfo);
		if (ApiExceptionHelper.IsError(result))
		{
			throw ApiExceptionHelper.CreateApiException(result);
		}
	}

	[HttpPost]
	public async Task GenerateAllDevicesLocalUsersReportAndSendEmail(string email)
	{
		await Proxies.WindowsAgent.GenerateAllDevicesLocalUsersReportAndSendEmailAsync(email);
	}

	[HttpPost]
	public async Task<string> GetAgentLatestVersion(string packageName)
	{
		var result = await Proxies.WindowsAgent.GetAgentLatestVersionByPackageNameAsync(packageName);
		return result;
	}

	[HttpPost]
	public async Task<string> GetWinAgentPackageSetting()
	{
		// Reads the default agent settings and looks up the AgentPackage key.
		var winAgentSettings = await Proxies.WindowsAgent.GetWinAgentSettingsDefaultAsync();
		var agentPackageSetting = winAgentSettings.GetValue(WinAgentSettingsKey.AgentPackage.Name);

		return agentPackageSetting?.Value ?? WinAgentSettingsKey.AgentPackage.DefaultValue;
	}

	[HttpPost]
	public async Task<string> GetLocationName(int orgItemId, int locationId)
	{
		// Only LocationName is returned from the organization location record.
		var location = await Proxies.Organizations.GetOrganizationLocationAsync(orgItemId, locationId);
		return location.LocationName;
	}

	[HttpPost]
	public async Task<string> GetDefaultSubsciptionName(int orgItemId)
	{
		// Looks up the organization's stored AzurePlanId, then loads its subscriptions from
		// MicrosoftOnline.
		var settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
		var subscriptions = await Proxies.MicrosoftOnline.GetMosSubscriptionsSimplifyAsync(orgItemId, true);
		// A subscription matches when its Id as a string equals AzurePlanId exactly. The ==
		// comparison is ordinal and case-sensitive, so a stored id differing only in letter case
		// finds nothing. No match returns an empty string.
		var subscription = Array.Find(subscriptions, s => s.Id.ToString() == settings.OrganizationAzureSettings.AzurePlanId);

		return subscription?.FriendlyName ?? string.Empty;
	}

	[HttpPost]
	public async Task<DataCollectionRuleUi[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId)
	{
		// Listing rules needs Read permission on ManagedDevices_AzureLogAnalytics; the rules are
		// then mapped one by one.
		await EnsureAzureLogAnalyticsPermission(RoleAccessTypeUi.Read);
		var rules = await Proxies.MicrosoftOnline.GetDataCollectionRulesAsync(orgItemId, azureWorkspaceId, subscriptionId);
		return rules.ToArray(WebMapper.ToDataCollectionRuleUi);
	}

	[HttpPost]
	public async Task UpdateDataCollectionRule(DataCollectionRuleUi model, string azureWorkspaceId, int orgItemId, string subscriptionId)
	{
		// A null, empty or whitespace rule Id counts as a new rule and needs Create; any other Id
		// needs Write.
		await EnsureAzureLogAnalyticsPermission(string.IsNullOrWhiteSpace(model.Id) ? RoleAccessTypeUi.Create : RoleAccessTypeUi.Write);
		await Proxies.MicrosoftOnline.UpdateDataCollectionRuleAsync(model.ToDataCollectionRuleModel(), azureWorkspaceId, orgItemId, subscriptionId);
	}

	[HttpPost]
	public async Task DeleteDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId)
	{
		// Removing a rule needs Uninstall permission, the same level as deleting a workspace.
		await EnsureAzureLogAnalyticsPermission(RoleAccessTypeUi.Uninstall);
		await Proxies.MicrosoftOnline.RemoveDataCollectionRuleAsync(ruleName, azureWorkspaceId, orgItemId, subscriptionId);
	}

	[HttpPost]
	public async Task DeleteUserFromGroupCommand(int deviceId, Guid groupId, Guid userId)
	{
		await Proxies.WindowsAgent.DeleteUserFromGroupCommandAsync(deviceId, groupId, userId);
	}

	[HttpPost]
	public async Task AddUserToLocalGroupCommand(int deviceId, Guid groupId, Guid userId)
	{
		await Proxies.WindowsAgent.AddUserToLocalGroupCommandAsync(deviceId, groupId, userId);
	}

	[HttpPost]
	public async Task<OrganizationUserUi[]> GetDeviceRemoteAccessUsers(int deviceId)
	{
		var result = await Proxies.WindowsAgent.GetDeviceRemoteAccessUsersAsync(deviceId);
		// The proxy's user list is mapped to OrganizationUserUi element by element.
		return result.ToArray(WebMapper.ToOrganizationUserUi);
	}

	[HttpPost]
	public async Task SetDeviceRemoteAccessUsers(int deviceId, int[] accountIds)
	{
		await Proxies.WindowsAgent.SetDeviceRemoteAccessUsersAsync(deviceId, accountIds);
	}

	/// <summary>
	/// deviceIds is read from the query string because of [FromQuery], so both id arrays can arrive
	/// in the same POST. The same binding is used by RemoveDeviceRemoteAccessUsers.
	/// </summary>
	[HttpPost]
	public async Task AddDeviceRemoteAccessUsers([FromQuery] int[] deviceIds, int[] accountIds)
	{
		await Proxies.WindowsAgent.AddDeviceRemoteAccessUsersAsync(deviceIds, accountIds);
	}

	[HttpPost]
	public async Task RemoveDeviceRemoteAccessUsers([FromQuery] int[] deviceIds, int[] accountIds)
	{
		await Proxies.WindowsAgent.RemoveDeviceRemoteAccessUsersAsync(deviceIds, accountIds);
	}

	[HttpPost]
	public async Task<bool> CheckDevicesAccess(int orgItemId)
	{
		var result = await Proxies.WindowsAgent.CheckDevicesAccessAsync(orgItemId);
		return result;
	}

	[HttpPost]
	public async Task<DeviceActiveUsersHistoryItemUi[]> GetLoginHistoryByLocalUserId(Guid localUserId)
	{
		var result = await Proxies.WindowsAgent.GetLoginHistoryByLocalUserIdAsync(localUserId);
		return result.ToArray(WebMapper.ToDeviceActiveUsersHistoryItemUi);
	}

	[HttpPost]
	public async Task<TablePagedDataUi<ManagedDeviceUi>> GetUnmanagedDevices(UnmanagedDeviceTablePagedFilterUi filter)
	{
		// The UI filter is converted by ToUnmanagedDevicesFilterPaged, the same conversion
		// ExportUnmanagedDevices uses, so the table and the export receive the same filter shape.
		var paged = await Proxies.WindowsAgent.GetUnmanagedDevicesAsync(filter.ToUnmanagedDevicesFilterPaged());

		return new TablePagedDataUi<ManagedDeviceUi>
		{
			Total = paged.Count,
			Data = paged.Items.ToArray(WebMapper.ToManagedDeviceUi),
		};
	}

	[HttpPost]
	public async Task<byte[]> ExportUnmanagedDevices(int orgItemId, UnmanagedDeviceTablePagedFilterUi filter)
	{
		var result = await Proxies.WindowsAgent.ExportUnmanagedDevicesAsync(orgItemId, filter.ToUnmanagedDevicesFilterPaged());
		return result;
	}

	[HttpPost]
	public async Task<string[]> GetIntuneSettingsCategories()
	{
		var result = await Proxies.WindowsAgent.GetIntuneSettingsCategoriesAsync();
		return result;
	}

	[HttpPost]
	public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettings(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category)
	{
		// PageSize comes before PageIndex in this call. The page index is passed as is rather than
		// turned into a row offset, unlike the local-user tables.
		var result = await Proxies.WindowsAgent.GetIntuneSettingsAsync(
			templateId,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy,
			filter.PageSize,
			filter.PageIndex,
			platform.ToIntuneSettingsPlatformType(),
			category);

		return new TablePagedDataUi<IntuneSettingUi>
		{
			Data = result.Data.ToArray(WebMapper.ToIntuneSettingUi),
			Total = result.Total
		};
	}

	[HttpPost]
	public async Task<TablePagedDataUi<IntuneSettingUi>> GetIntuneSettingsForTemplate(TableSearchPagedFilter filter, int templateId, IntuneSettingsPlatformTypeUi platform, string category)
	{
		// Same argument order and result mapping as GetIntuneSettings, but against the
		// template-specific proxy call.
		var result = await Proxies.WindowsAgent.GetIntuneSettingsForTemplateAsync(
			templateId,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy,
			filter.PageSize,
			filter.PageIndex,
			platform.ToIntuneSettingsPlatformType(),
			category);

		return new TablePagedDataUi<IntuneSettingUi>
		{
			Data = result.Data.ToArray(WebMapper.ToIntuneSettingUi),
			Total = result.Total
		};
	}

	[HttpPost]
	public async Task<IntuneSettingUi[]> LoadTemplateIntuneCatalogSettings(DeviceIntuneSettingsUi templateIntuneSettings, IntuneSettingsPlatformTypeUi platform)
	{
		var result = await Proxies.WindowsAgent.LoadTemplateIntuneCatalogSettingsAsync(
			templateIntuneSettings.ToDeviceIntuneSettings(),
			platform.ToIntuneSettingsPlatformType());

		// Catalog settings built from the template's settings are mapped to IntuneSettingUi one by
		// one.
		return result.ToArray(WebMapper.ToIntuneSettingUi);
	}

	[HttpPost]
	public async Task<IntuneSettingUi[]> LoadDependentIntuneCatalogSettings(string[] setingsIds)
	{
		// A null id list is replaced with an empty array before the proxy call.
		var result = await Proxies.WindowsAgent.LoadDependentIntuneCatalogSettingsAsync(setingsIds ?? []);
		return result.ToArray(WebMapper.ToIntuneSettingUi);
	}

	[HttpPost]
	public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromFile(byte[] fileContent, IntuneSettingsPlatformTypeUi platform)
	{
		var result = await Proxies.WindowsAgent.LoadIntuneCatalogSettingsFromFileAsync(fileContent, platform.ToIntuneSettingsPlatformType());
		// File import results are converted with ToImportedIntuneSettingsUi, the same conversion
		// the template and baseline imports below use.
		return result.ToImportedIntuneSettingsUi();
	}

	[HttpPost]
	public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromTemplates(int[] templateIds, IntuneSettingsPlatformTypeUi platform)
	{
		var result = await Proxies.WindowsAgent.LoadIntuneCatalogSettingsFromTemplatesAsync(templateIds, platform.ToIntuneSettingsPlatformType());
		return result.ToImportedIntuneSettingsUi();
	}

	[HttpPost]
	public async Task<ImportedIntuneSettingsUi> LoadIntuneCatalogSettingsFromBaselineTemplates(IntuneSettingsPlatformTypeUi platform)
	{
		var result = await Proxies.WindowsAgent.LoadIntuneCatalogSettingsFromBaselineTemplatesAsync(platform.ToIntuneSettingsPlatformType());
		return result.ToImportedIntuneSettingsUi();
	}

	[HttpPost]
	public async Task<TablePagedDataUi<IntuneDeviceTemplateUi>> GetIntuneDeviceTemplates(IntuneTemplatesPagedFilter filter)
	{
		// A null Platforms list becomes an empty array, and each platform is mapped to the server
		// enum.
		var result = await Proxies.WindowsAgent.GetIntuneDeviceTemplatesAsync(
			filter.FilterValue,
			filter.OrderBy,
			filter.PageSize,
			filter.PageIndex,
			(filter.Platforms ?? []).ToArray(WebMapper.ToIntuneSettingsPlatformType));

		// The template named by TemplateId is removed from the fetched page afterwards, so Data
		// can hold one item fewer than PageSize while Total still counts it. For example, a full
		// page of 10 that contains that template returns 9 items with Total unchanged.
		if (filter.TemplateId != null)
			result.Data = result.Data.Where(t => t.Id != filter.TemplateId.Value).ToList();

		return new TablePagedDataUi<IntuneDeviceTemplateUi>
		{
			Total = result.Total,
			Data = result.Data.ToArray(WebMapper.ToIntuneDeviceTemplateUi)
		};
	}

	[HttpPost]
	public async Task<TablePagedDataUi<IntuneAgentlessDeviceProfileUi>> GetIntuneAgentlessDeviceProfiles(IntuneTemplatesPagedFilter filter, int orgItemId)
	{
		var result = await Proxies.WindowsAgent.GetIntuneDeviceAgentlessProfilesAsync(
			filter.FilterValue,
			filter.OrderBy,
			filter.PageSize,
			filter.PageIndex,
			(filter.Platforms ?? []).ToArray(WebMapper.ToIntuneSettingsPlatformType),
			orgItemId);

		// Same post-fetch exclusion by TemplateId as GetIntuneDeviceTemplates, applied to
		// agentless profiles of one organization.
		if (filter.TemplateId != null)
			result.Data = result.Data.Where(t => t.Id != filter.TemplateId.Value).ToList();

		return new TablePagedDataUi<IntuneAgentlessDeviceProfileUi>
		{
			Total = result.Total,
			Data = result.Data.ToArray(WebMapper.ToIntuneAgentlessDeviceProfileUi)
		};
	}

	[HttpPost]
	public async Task<IntuneAgentlessDeviceProfileUi> GetIntuneAgentlessDeviceProfile(int profileId)
	{
		var profile = await Proxies.WindowsAgent.GetIntuneAgentlessDeviceProfileAsync(profileId);
		return profile.ToIntuneAgentlessDeviceProfileUi();
	}

	[HttpPost]
	public async Task<int> SetIntuneAgentlessDeviceProfile(IntuneAgentlessDeviceProfileUi profile)
	{
		// An Id above zero updates and returns that same Id; otherwise the create call returns the
		// new id.
		if (profile.Id > 0)
		{
			await Proxies.WindowsAgent.UpdateIntuneAgentlessDeviceProfileAsync(profile.ToIntuneAgentlessDeviceProfile());
			return profile.Id;
		}

		var result = await Proxies.WindowsAgent.CreateIntuneAgentlessDeviceProfileAsync(profile.ToIntuneAgentlessDeviceProfile());
		return result;
	}

	[HttpPost]
	public async Task DeleteIntuneAgentlessDeviceProfile(int profileId)
	{
		await Proxies.WindowsAgent.DeleteIntuneAgentlessDeviceProfileAsync(profileId);
	}

	[HttpPost]
	public async Task<IntuneDevicesProfileUi[]> GetIntuneDevicesProfiles(int orgItemId)
	{
		var profiles = await Proxies.MicrosoftOnline.GetIntuneDevicesProfilesAsync(orgItemId);

		// Profiles come from the MicrosoftOnline proxy for the organization and are mapped element
		// by element.
		return profiles.ToArray(WebMapper.ToIntuneDevicesProfileUi);
	}

	[HttpPost]
	public async Task<IntuneSettingValidationResult> ValidateIntunePolicySettings(IntuneDeviceTemplateSettingUi[] settings)
	{
		// Validation is delegated entirely to DevicesService.ValidateIntunePloicySettings, and its
		// result is returned unchanged.
		var result = await _devicesService.ValidateIntunePloicySettings(settings);

		return result;
	}

	[HttpPost]
	public async Task<byte[]> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSettingUi[] settings, IntuneSettingsPlatformTypeUi platform)
	{
		// Each UI setting is mapped to the server template-setting type before export, and the
		// exported file comes back as bytes.
		var result = await Proxies.MicrosoftOnline.ExportIntuneDevicesPolicyAsync(settings.ToArray(WebMapper.ToIntuneDeviceTemplateSetting), platform.ToIntuneSettingsPlatformType());

		return result;
	}

	[HttpPost]
	public async Task<byte[]> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettingsUi settings)
	{
		var result = await Proxies.MicrosoftOnline.ExportIntuneDevicesPolicyFromDeviceSettingsAsync(settings.ToDeviceIntuneSettings());

		return result;
	}

	[HttpPost]
	public async Task<IntuneDeviceTemplateUi> GetIntuneDeviceTemplate(int templateId)
	{
		var template = await Proxies.WindowsAgent.GetIntuneDeviceTemplateAsync(templateId);
		return template.ToIntuneDeviceTemplateUi();
	}

	[HttpPost]
	public async Task<int> SetIntuneDeviceTemplate(IntuneDeviceTemplateUi template)
	{
		// Same create-or-update rule as SetIntuneAgentlessDeviceProfile: an Id above zero updates,
		// otherwise the created id is returned.
		if (template.Id > 0)
		{
			await Proxies.WindowsAgent.UpdateIntuneDeviceTemplateAsync(template.ToIntuneDeviceTemplate());
			return template.Id;
		}

		var result = await Proxies.WindowsAgent.CreateIntuneDeviceTemplateAsync(template.ToIntuneDeviceTemplate());
		return result;
	}

	[HttpPost]
	public async Task DeleteIntuneDeviceTemplate(int templateId)
	{
		await Proxies.WindowsAgent.DeleteIntuneDeviceTemplateAsync(templateId);
	}

	[HttpPost]
	public async Task DeleteUnmanagedDevices(int orgItemId, string[] devicesIds)
	{
		await Proxies.WindowsAgent.DeleteUnmanagedDevicesAsync(orgItemId, devicesIds);
	}

	[HttpPost]
	public async Task<int> StartResyncUnmanagedDevicesTask(int orgItemId, int packageId)
	{
		// Starting the resync is handled by DevicesService; its int result is passed back to the
		// client.
		var result = await _devicesService.StartResyncUnmanagedDevicesTask(orgItemId, packageId);
		return result;
	}

	[HttpPost]
	public async Task RunWingetUpdates(int deviceId)
	{
		await Proxies.WindowsAgent.RunWingetUpdatesAsync(deviceId);
	}

	[HttpPost]
	public async Task AddApplicationsToBlockList(int? orgItemId, int[] applicationIds)
	{
		await Proxies.WindowsAgent.AddApplicationsToBlockListAsync(orgItemId, applicationIds);
	}

	[HttpPost]
	public async Task RemoveApplicationsFromBlockList(int? orgItemId, int[] applicationIds)
	{
		await Proxies.WindowsAgent.RemoveApplicationsFromBlockListAsync(orgItemId, applicationIds);
	}

	[HttpPost]
	public async Task<DeviceDefenderVulnerabilityUi[]> GetDeviceDefenderVulnerabilities(int deviceId)
	{
		var result = await Proxies.WindowsAgent.GetDeviceDefenderVulnerabilitiesAsync(deviceId);
		// Vulnerabilities for the device are mapped to DeviceDefenderVulnerabilityUi element by
		// element.
		return result.ToArray(WebMapper.ToDeviceDefenderVulnerabilityUi);
	}

	[HttpPost]
	public async Task<TablePagedDataUi<DeviceDexEventUi>> GetDeviceDexEventsPaged(DeviceDexEventsPagedFilter filter)
	{
		// StartDate and EndDate are converted to UTC. A missing EndDate means the current UTC
		// time, so the range runs from StartDate to the request. FilterValue gets percent signs
		// and the offset is PageIndex * PageSize, as in DeviceLocalUsersPaged.
		var paged = await Proxies.WindowsAgent.GetDeviceDexEventsAsync(
			filter.DeviceId,
			filter.StartDate.UtcDateTime,
			filter.EndDate?.UtcDateTime ?? DateTime.UtcNow,
			filter.FilterColumn,
			"%" + filter.FilterValue + "%",
			filter.OrderBy,
			filter.PageIndex * filter.PageSize,
			filter.PageSize);

		return new TablePagedDataUi<DeviceDexEventUi>
		{
			Total = paged.Total,
			Data = paged.Data.ToArray(WebMapper.ToDeviceDexEventUi)
		};
	}

	[HttpPost]
	public async Task<DeviceStatsUi> GetDeviceStats(int deviceId)
	{
		// A device without stats returns null before the second call is made.
		var raw = await Proxies.WindowsAgent.GetDeviceStatsAsync(deviceId);
		if (raw is null)
		{
			return null;
		}

		var stats = WebMapper.ToDeviceStatsUi(raw);
		// Otherwise the rollup issue is fetched separately and mapped with MapEnum onto the stats
		// DTO, so one request makes two proxy calls.
		var rollupIssue = await Proxies.WindowsAgent.GetDeviceRollupIssueAsync(deviceId);
		stats.RollupIssue = rollupIssue.MapEnum<DexRollupIssueUi>();
		return stats;
	}

	[HttpPost]
	public async Task<DeviceStatsYearlyUi> GetDeviceStatsYearly(int deviceId)
	{
		var summary = await Proxies.WindowsAgent.GetDeviceStatsYearlyAsync(deviceId);
		return summary is null ? null : WebMapper.ToDeviceStatsYearlyUi(summary);
	}

	[HttpPost]
	public Task<DeviceDexEventSettingsUi> GetDexEventSettingsDefaults()
	{
		// Built synchronously from the static DeviceDexEventSettings.Default and wrapped with
		// Task.FromResult. Null EventIds or ProviderNames become empty lists. Severity and
		// MinLevel are cast by numeric value, so the UI enums must keep the same numbers, and a
		// missing MinLevel stays null.
		var defaults = TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDexEventSettings.Default;
		return Task.FromResult(new DeviceDexEventSettingsUi
		{
			Rules = [.. defaults.Rules.Select(r => new DeviceDexEventRuleUi
			{
				Category = r.Category,
				Channel = r.Channel,
				EventIds = r.EventIds?.ToList() ?? [],
				ProviderNames = r.ProviderNames?.ToList() ?? [],
				Severity = (DeviceDexEventSeverityUi)r.Severity,
				MinLevel = r.MinLevel.HasValue ? (DeviceDexEventLevelUi?)r.MinLevel.Value : null
			})]
		});
	}

	[HttpPost]
	public async Task<DeviceDefenderRecommendationUi[]> GetDeviceDefenderRecommendations(int deviceId)
	{
		var result = await Proxies.WindowsAgent.GetDeviceDefenderRecommendationsAsync(deviceId);
		return result.ToArray(WebMapper.ToDeviceDefenderRecommendationUi);
	}

	[HttpPost]
	public async Task<DeviceAzureAdMigrationLogUi[]> GetDeviceAzureAdMigrationLog(int deviceId)
	{
		var result = await Proxies.WindowsAgent.GetDeviceAzureAdMigrationLogAsync(deviceId);
		return result.ToArray(WebMapper.ToDeviceAzureAdMigrationLogUi);
	}

	[HttpPost]
	public async Task<DeviceDiagnosticBundleUi[]> GetDeviceDiagnosticBundles(int deviceId)
	{
		var result = await Proxies.WindowsAgent.GetDeviceDiagnosticBundlesAsync(deviceId);
		// Bundles for the device are mapped to DeviceDiagnosticBundleUi element by element.
		return result.ToArray(WebMapper.ToDeviceDiagnosticBundleUi);
	}

	[HttpPost]
	public async Task<DeviceDiagnosisUi> GetLatestDiagnosis(int bundleId)
	{
		var analysis = await Proxies.WindowsAgent.GetLatestDiagnosticBundleAnalysisAsync(bundleId);
		// A bundle with no analysis returns null instead of a mapped diagnosis.
		return analysis is null ? null : WebMapper.ToDeviceDiagnosisUi(analysis);
	}

	[HttpPost]
	public async Task<DiagnosticBundleTimelineUi> GetDiagnosisTimeline(int bundleId)
	{
		var timeline = await Proxies.WindowsAgent.GetLatestDiagnosticBundleTimelineAsync(bundleId);
		// Same null handling for the bundle's latest timeline.
		return timeline is null ? null : WebMapper.ToDiagnosticBundleTimelineUi(timeline);
	}

	[HttpPost]
	public async Task<DeviceTicketInfoUi[]> GetDeviceTickets(int deviceId, bool refresh)
	{
		var tickets = await Proxies.WindowsAgent.GetDeviceTicketsAsync(deviceId, refresh);
		return tickets.ToArray(WebMapper.ToDeviceTicketInfoUi);
	}

	[HttpPost]
	public async Task<DeviceProcessRingInfoUi> GetDeviceProcessRing(int deviceId)
	{
		var ring = await Proxies.WindowsAgent.GetDeviceProcessRingAsync(deviceId);
		return ring is null ? null : WebMapper.ToDeviceProcessRingInfoUi(ring);
	}

	[HttpPost]
	public async Task<DiagnosticSignatureFleetUi> GetDiagnosticSignatureFleet(string signature, int days, int? orgItemId)
	{
		// The signature, day count and optional organization are forwarded; a null fleet result
		// maps to null.
		var fleet = await Proxies.WindowsAgent.GetDiagnosticSignatureFleetAsync(signature, days, orgItemId);
		return fleet is null ? null : WebMapper.ToDiagnosticSignatureFleetUi(fleet);
	}

	[HttpPost]
	public async Task<DeviceDiagnosisUi> RunDiagnosis(int bundleId, string complaint, int? ticketId)
	{
		// ticketId is passed as a named argument and may be null; a null analysis returns null.
		var analysis = await Proxies.WindowsAgent.AnalyseDiagnosticBundleAsync(bundleId, complaint, ticketId: ticketId);
		return analysis is null ? null : WebMapper.ToDeviceDiagnosisUi(analysis);
	}

	[HttpPost]
	public async Task<DiagnosticBundleArtifactUi> GetBundleArtifact(int bundleId, string path)
	{
		var artifact = await Proxies.WindowsAgent.GetDiagnosticBundleArtifactAsync(bundleId, path);
		// The artifact is looked up by bundle id and the path string as given; a null artifact
		// returns null.
		return artifact is null ? null : WebMapper.ToDiagnosticBundleArtifactUi(artifact);
	}

	[HttpPost]
	public async Task<DiagnosisFeedbackUi[]> GetDiagnosisFeedback(int analysisId)
	{
		var feedback = await Proxies.WindowsAgent.GetDiagnosisFeedbackAsync(analysisId);
		return feedback.ToArray(WebMapper.ToDiagnosisFeedbackUi);
	}

	[HttpPost]
	public async Task<bool> DeleteDiagnosis(int analysisId)
	{
		// Returns the proxy's boolean result for the deletion unchanged.
		var deleted = await Proxies.WindowsAgent.DeleteDiagnosticBundleAnalysisAsync(analysisId);
		return deleted;
	}

	[HttpPost]
	public async Task<bool> DeleteDiagnosticBundle(int bundleId)
	{
		var deleted = await Proxies.WindowsAgent.DeleteDeviceDiagnosticBundleAsync(bundleId);
		return deleted;
	}

	[HttpPost]
	public async Task<DiagnosisFeedbackUi> SubmitDiagnosisFeedback(int analysisId, DiagnosisFeedbackVerdictUi verdict, string actualCause)
	{
		// The verdict is cast to DiagnosisFeedbackVerdict by numeric value; a null feedback result
		// returns null.
		var feedback = await Proxies.WindowsAgent.SubmitDiagnosisFeedbackAsync(analysisId, (DiagnosisFeedbackVerdict)verdict, actualCause);
		return feedback is null ? null : WebMapper.ToDiagnosisFeedbackUi(feedback);
	}

	[HttpPost]
	public async Task<DiagnosticBundleDownloadUi> GetDiagnosticBundleDownload(int bundleId)
	{
		var redemption = await Proxies.WindowsAgent.GetDiagnosticBundleDirectDownloadAsync(bundleId);
		// Uri is set only when the redemption status is Ready and is null for any other status.
		// FileName is returned either way.
		return new DiagnosticBundleDownloadUi
		{
			Uri = redemption.Status == DiagnosticBundleRedemptionStatus.Ready ? redemption.DownloadUri : null,
			FileName = redemption.FileName
		};
	}

	[HttpPost]
	public async Task<T2TMigrationDeviceLinkUi[]> GetT2TMigrationDevices(DeviceTablePagedFilter filter)
	{
		var devices = await _devicesService.GetT2TMigrationDevices(filter);
		return devices;
	}

	[HttpPost]
	public async Task<ExchangeAccountType?> GetExchangeAccountTypeByName(string accountName)
	{
		// A null or empty name returns null without calling the ExchangeServer proxy.
		if (string.IsNullOrEmpty(accountName))
			return null;

		var account = await Proxies.ExchangeServer.GetSimpleExchangeAccountLiteAsync(accountName);
		// A found account's type is cast to the UI ExchangeAccountType by numeric value; an
		// unknown account gives null.
		return account is null ? null : (ExchangeAccountType)account.AccountType;
	}

	[HttpPost]
	public async Task<WindowsAgentIntuneDeploySettingsViewUi> GetWindowsAgentIntuneDeploySettings(int orgItemId)
	{
		var settings = await Proxies.WindowsAgent.GetWindowsAgentIntuneDeploySettingsAsync(orgItemId);
		// The deploy settings are converted to the view DTO; SetWindowsAgentIntuneDeploySettings
		// uses the reverse mapper.
		return WebMapper.ToWindowsAgentIntuneDeploySettingsViewUi(settings);
	}

	[HttpPost]
	public async Task SetWindowsAgentIntuneDeploySettings(int orgItemId, WindowsAgentIntuneDeploySettingsViewUi settings)
	{
		await Proxies.WindowsAgent.SetWindowsAgentIntuneDeploySettingsAsync(orgItemId, WebMapper.ToWindowsAgentIntuneDeploySettingsView(settings));
	}

	[HttpPost]
	public async Task<bool> OrgHasIntuneOffer(int orgItemId)
	{
		var result = await Proxies.Organizations.OrgHasOfferWithIntuneResourceGroupAsync(orgItemId);
		return result;
	}

	[HttpPost]
	public async Task<WindowsAgentPolicyReport> GetWindowsAgentPolicyReportSchedule(int packageId)
	{
		// The three policy-report actions here defer to DevicesService, keyed by packageId.
		var result = await _devicesService.GetWindowsAgentPolicyReportSchedule(packageId);
		return result;
	}

	[HttpPost]
	public async Task SendWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
	{
		await _devicesService.SendWindowsAgentPolicyReport(packageId, model);
	}

	[HttpPost]
	public async Task SaveWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
	{
		await _devicesService.SaveWindowsAgentPolicyReport(packageId, model);
	}
	
	/// <summary>
	/// Resolves a dot-separated property path against the device DTO by reflection, one segment at
	/// a time. For example, "Disks[1].Size" reads di.Disks, takes its second element, reads Size
	/// and returns it as text. A null property string would make Split throw
	/// NullReferenceException.
	/// </summary>
	private string GetAssetPropertyValue(DeviceInfoUi di, string property)
	{
		var properties = property.Split('.');
		object sourceObject = di;

		for (var i = 0; i < properties.Length; i++)
		{
			var currentProperty = properties[i];
			object intermediateValue;

			// For a plain segment, a property the current object's runtime type does not have
			// yields null and ends the walk below.
			if (!currentProperty.Contains('['))
			{
				intermediateValue = sourceObject.GetType().GetProperty(currentProperty)?.GetValue(sourceObject, null);
			}
			else
			{
				// Handle indexed access (e.g., RetailStores[0])
				var propertyName = currentProperty[..currentProperty.IndexOf("[", StringComparison.Ordinal)];
				// Only the first [ and ] pair is read, so for "A[0][1]" the index is 0 and
				// anything after ] is ignored. A non-numeric index makes int.Parse throw
				// FormatException.
				var indexString = currentProperty.Substring(currentProperty.IndexOf("[", StringComparison.Ordinal) + 1,
					currentProperty.IndexOf("]", StringComparison.Ordinal) - currentProperty.IndexOf("[", StringComparison.Ordinal) - 1);

				// A property that is missing, null or not an IEnumerable ends the walk with null.
				if (sourceObject.GetType().GetProperty(propertyName)?.GetValue(sourceObject, null) is not IEnumerable collection)
					return null;

				// ElementAtOrDefault returns null for an index past the end or below zero, which
				// the null check below turns into a null result.
				intermediateValue = collection.Cast<object>().ElementAtOrDefault(int.Parse(indexString));
			}

			if (intermediateValue == null)
				return null; // Break early if a step fails

			var isLast = i == properties.Length - 1; // Check if this is the last property

			// Formatting uses the invariant culture, so 1.5 becomes "1.5" regardless of the
			// server's culture settings.
			if (isLast)
				return Convert.ToString(intermediateValue, CultureInfo.InvariantCulture);

			sourceObject = intermediateValue; // Continue deeper
		}

		return null; // Return null if the entire chain is broken
	}

	[HttpPost]
	public async Task UnlinkAsset(int assetId)
	{
		// When no device holds the asset, nothing happens: no error and no audit entry.
		var deviceId = await GetDeviceIdByAssetId(assetId);
		if (deviceId != null)
		{
			await Proxies.WindowsAgent.UpdateDeviceAssetIdAsync(deviceId.Value, null);
			// The audit entry is written after the update, so a failed update leaves no entry.
			await Proxies.AuditLog.WriteInfoAsync("AssetManager", "UnlinkAssetFromDevice", deviceId.Value.ToString(CultureInfo.InvariantCulture), $"DeviceId={deviceId}; AssetId={assetId}");
		}
	}

	[HttpPost]
	public async Task ValidateAssetLink(int deviceId, int assetId)
	{
		// Runs the device-side checks first; the InvalidOperationException from them stops
		// validation before the asset lookup below.
		var asset = await ValidateAssetLinkInternal(deviceId, assetId);

		// Any device already holding the asset fails validation, and the message names that
		// device.
		var linkedDeviceId = await GetDeviceIdByAssetId(assetId);
		if (linkedDeviceId != null)
		{
			var linkedDevice = await Proxies.WindowsAgent.GetDeviceByIdAsync(linkedDeviceId.Value, false);
			throw new InvalidOperationException($"The asset '{asset.Name}' is already linked to the device '{linkedDevice.Name}'. Unlink it on the asset page first.");
		}
	}

	[HttpPost]
	public async Task LinkAsset(int deviceId, int assetId)
	{
		// Runs the checks of ValidateAssetLinkInternal, then sets the device's AssetId and writes
		// an audit entry. The check for the asset being held by another device lives in
		// ValidateAssetLink.
		await ValidateAssetLinkInternal(deviceId, assetId);

		await Proxies.WindowsAgent.UpdateDeviceAssetIdAsync(deviceId, assetId);
		await Proxies.AuditLog.WriteInfoAsync("AssetManager", "LinkAssetToDevice", deviceId.ToString(CultureInfo.InvariantCulture), $"DeviceId={deviceId}; AssetId={assetId}");
	}

	/// <summary>
	/// Checks in order and throws InvalidOperationException at the first failure: the device has no
	/// asset yet, its type's mapping has an AssetTypeId, the asset's type equals it, and the
	/// asset's UserId equals that of the device's organization. Returns the asset so callers can
	/// use its name.
	/// </summary>
	private async Task<AssetManagerAsset> ValidateAssetLinkInternal(int deviceId, int assetId)
	{
		var device = await Proxies.WindowsAgent.GetDeviceByIdAsync(deviceId, false);

		if (device.AssetId != null)
		{
			var deviceAsset = await Proxies.AssetManager.GetAssetAsync(device.AssetId.Value);
			throw new InvalidOperationException($"The device '{device.Name}' is already linked to the asset '{deviceAsset.Name}'. Unlink it on the asset page first.");
		}

		// The mapping is looked up by the device's type, so every device of one type shares one
		// asset type.
		var mapping = await Proxies.AssetManager.GetAssetManagerDeviceMappingAsync(device.DeviceType);
		if (mapping.AssetTypeId == null)
		{
			throw new InvalidOperationException($"Asset-Device Mapping is not specified for {device.DeviceType}.");
		}

		var asset = await Proxies.AssetManager.GetAssetAsync(assetId);
		// A null asset AssetTypeId never equals the non-null mapping value here, so it is rejected
		// as a type mismatch.
		if (asset.AssetTypeId != mapping.AssetTypeId)
		{
			throw new InvalidOperationException($"The asset '{asset.Name}' cannot be linked to the device '{device.Name}': its asset type does not match the {device.DeviceType} Asset-Device mapping.");
		}

		// device.ItemID identifies the organization whose UserId is compared with the asset's
		// owner.
		var organization = await Proxies.Organizations.GetOrganizationAsync(device.ItemID);

		if (asset.UserId != organization.UserId)
		{
			throw new InvalidOperationException($"The asset '{asset.Name}' cannot be linked to the device '{device.Name}': they belong to different customers.");
		}

		return asset;
	}

	[HttpPost]
	public async Task<AssetManagerAssetPropertyUi[]> FillAssetPropertiesByDeviceId(int deviceId)
	{
		// Loads the device, its organization for PackageId, the full DeviceInfoUi and the type
		// mapping, then builds one property per mapping entry from its DeviceInfoProperty path;
		// unresolved paths give null. Unlike GetAssetDraftByDevice, no link or AssetTypeId check
		// runs first.
		var device = await Proxies.WindowsAgent.GetDeviceByIdAsync(deviceId, false);
		var organization = await Proxies.Organizations.GetOrganizationAsync(device.ItemID);
		var di = await GetDevice(device.Guid, device.ID, organization.PackageId, withInfo: true);
		var mapping = await Proxies.AssetManager.GetAssetManagerDeviceMappingAsync(device.DeviceType);
		return mapping.AssetManagerDeviceMappingProperty.Select(p => new AssetManagerAssetPropertyUi()
		{
			PropertyId = p.AssetTypePropertyId,
			Value = GetAssetPropertyValue(di, p.DeviceInfoProperty)
		}).ToArray();
	}

	[HttpPost]
	public async Task ValidateAssetCreationByDevice(int deviceId)
	{
		// Validation only: the shared helper throws for a device that already has an asset or a
		// type without AssetTypeId, and nothing is returned otherwise.
		await GetDeviceAndMappingForAssetCreation(deviceId);
	}

	[HttpPost]
	public async Task<AssetManagerAssetUi> GetAssetDraftByDevice(int deviceId)
	{
		// The helper's checks run first, so mapping.AssetTypeId is known to be non-null when it is
		// cast below.
		var (device, mapping) = await GetDeviceAndMappingForAssetCreation(deviceId);

		var organization = await Proxies.Organizations.GetOrganizationAsync(device.ItemID);
		var di = await GetDevice(device.Guid, device.ID, organization.PackageId, withInfo: true);

		// Name falls back to an empty string when the device has none, and the draft's owner is
		// the device's PackageUserId.
		var asset = new AssetManagerAssetUi
		{
			AssetTypeId = (int)mapping.AssetTypeId,
			Name = di.Name ?? string.Empty,
			UserId = di.PackageUserId
		};

		// Each mapping entry adds one property, in mapping order, with its value read from the
		// DeviceInfoUi path.
		foreach (var mappingProperty in mapping.AssetManagerDeviceMappingProperty)
		{
			asset.Properties.Add(new AssetManagerAssetPropertyUi
			{
				PropertyId = mappingProperty.AssetTypePropertyId,
				Value = GetAssetPropertyValue(di, mappingProperty.DeviceInfoProperty)
			});
		}

		return asset;
	}

	/// <summary>
	/// Shared by ValidateAssetCreationByDevice and GetAssetDraftByDevice so both report the same
	/// two errors: a device that already has an AssetId, or a device type whose mapping lacks
	/// AssetTypeId.
	/// </summary>
	private async Task<(DeviceInfo Device, AssetManagerDeviceMapping Mapping)> GetDeviceAndMappingForAssetCreation(int deviceId)
	{
		var device = await Proxies.WindowsAgent.GetDeviceByIdAsync(deviceId, false);

		if (device.AssetId != null)
		{
			throw new InvalidOperationException("The device '" + device.Name + "' is already associated with an asset.");
		}

		var mapping = await Proxies.AssetManager.GetAssetManagerDeviceMappingAsync(device.DeviceType);

		if (mapping.AssetTypeId == null)
		{
			throw new InvalidOperationException($"Asset-Device Mapping is not specified for {device.DeviceType}.");
		}

		return (device, mapping);
	}

	/// <summary>
	/// Also called by UnlinkAsset and ValidateAssetLink, where null means no device holds the
	/// asset. Unlike the surrounding actions, it carries no HttpPost attribute.
	/// </summary>
	public async Task<int?> GetDeviceIdByAssetId(int assetId)
	{
		var deviceId = await Proxies.WindowsAgent.GetDeviceIdByAssetIdAsync(assetId);
		return deviceId;
	}

	/// <summary>
	/// The optional UI device type is converted with MapEnum before the lookup. Like
	/// GetDeviceIdByAssetId, this method has no HttpPost attribute.
	/// </summary>
	public async Task<DeviceInfoUi[]> GetDevicesByUserId(int userId, DeviceTypeUi? deviceType)
	{
		var result = await Proxies.WindowsAgent.GetDevicesByUserIdAsync(userId, deviceType.MapEnum<DeviceType>());
		return result.ToArray(WebMapper.ToDeviceInfoUi);
	}

	[HttpPost]
	public async Task<string> ExportHardwareHash(int orgItemId)
	{
		var result = await Proxies.WindowsAgent.ExportHardwareHashAsync(orgItemId);
		return result;
	}

	[HttpPost]
	public async Task<bool> EnableAzureAdMigration(int deviceId)
	{
		var result = await Proxies.WindowsAgent.EnableAzureAdMigrationAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<bool> DisableAzureAdMigration(int deviceId)
	{
		var result = await Proxies.WindowsAgent.DisableAzureAdMigrationAsync(deviceId);
		return result;
	}

	[HttpPost]
	public async Task<bool> IsOrgAzureAdMigrationEnabled(int orgItemId)
	{
		var result = await Proxies.WindowsAgent.IsOrgAzureAdMigrationEnabledAsync(orgItemId);
		return result;
	}

	[HttpPost]
	public async Task<byte[]> GetDevicesTemplateReportData(int templateId, int orgItemId)
	{
		var result = await Proxies.WindowsAgent.GetDevicesTemplateReportDataAsync(templateId, orgItemId);
		return result;
	}

	[HttpPost]
	public async Task<WindowsAutopilotTemplateUi[]> GetWindowsAutopilotTemplates(int? orgItemId)
	{
		var result = await Proxies.WindowsAgent.GetWindowsAutopilotTemplatesAsync(orgItemId);
		// The result is first turned into an array and then mapped element by element to
		// WindowsAutopilotTemplateUi.
		return result.ToArray().ToArray(WebMapper.ToWindowsAutopilotTemplateUi);
	}

	[HttpPost]
	public async Task<WindowsAutopilotTemplateUi> GetWindowsAutopilotTemplate(int? orgItemId, int id)
	{
		var result = await Proxies.WindowsAgent.GetWindowsAutopilotTemplateAsync(orgItemId, id);
		// A single template is fetched by optional organization and id and mapped with the same
		// converter as the list.
		return WebMapper.ToWindowsAutopilotTemplateUi(result);
	}

	[HttpPost]
	public async Task<WindowsAutopilotTemplateUi> GetWindowsAutopilotTemplateDefault(int? orgItemId)
	{
		var result = await Proxies.WindowsAgent.GetWindowsAutopilotTemplateDefaultAsync(orgItemId);
		return WebMapper.ToWindowsAutopilotTemplateUi(result);
	}

	[HttpPost]
	public async Task AddWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi)
	{
		var winAutopilotProfile = WebMapper.ToWindowsAutopilotTemplate(windowsAutopilotTemplateUi);
		// The UI template is mapped to the server type before it is added;
		// UpdateWindowsAutopilotTemplate uses the same mapper.
		await Proxies.WindowsAgent.AddWindowsAutopilotTemplateAsync(winAutopilotProfile);
	}

	[HttpPost]
	public async Task UpdateWindowsAutopilotTemplate(WindowsAutopilotTemplateUi windowsAutopilotTemplateUi)
	{
		var winAutopilotProfile = WebMapper.ToWindowsAutopilotTemplate(windowsAutopilotTemplateUi);
		await Proxies.WindowsAgent.UpdateWindowsAutopilotTemplateAsync(winAutopilotProfile);
	}

	[HttpPost]
	public async Task<bool> RemoveWindowsAutopilotTemplate(int? orgItemId, int id)
	{
		var result = await Proxies.WindowsAgent.RemoveWindowsAutopilotTemplateAsync(orgItemId, id);
		return result;
	}

	[HttpPost]
	public async Task<WindowsAutopilotTemplateUi> CopyWindowsAutopilotTemplate(int? orgItemId, int id)
	{
		// The copy created by the proxy is returned to the caller in UI form.
		var result = await Proxies.WindowsAgent.CopyWindowsAutopilotTemplateAsync(orgItemId, id);
		return WebMapper.ToWindowsAutopilotTemplateUi(result);
	}

	[HttpPost]
	public async Task ResetWindowsAutopilotTemplateToDefault(int? orgItemId, int id)
	{
		await Proxies.WindowsAgent.ResetWindowsAutopilotTemplateToDefaultAsync(orgItemId, id);
	}

	[HttpPost]
	public async Task<WindowsAutopilotTemplateLocaleListItemUi[]> GetWindowsAutopilotTemplateLocaleList()
	{
		var result = await Proxies.WindowsAgent.GetWindowsAutopilotTemplateLocaleListAsync();
		// Locale items are materialized and then mapped, mirroring GetWindowsAutopilotTemplates.
		return result.ToArray().ToArray(WebMapper.ToWindowsAutopilotTemplateLocaleListItemUi);
	}

	[HttpPost]
	public async Task<IntuneSettingUi[]> GetChildIntuneCatalogSettings(string settingId)
	{
		var result = await Proxies.WindowsAgent.GetChildIntuneCatalogSettingsAsync(settingId);
		// Child settings of one catalog setting id are mapped with the same converter as the other
		// catalog queries.
		return result.ToArray(WebMapper.ToIntuneSettingUi);
	}
}
