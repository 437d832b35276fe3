/*
 * Turns devices fetched through _proxyProvider into map markers and also handles other device
 * tasks: paging an application's devices, creating scheduler entries for an unmanaged-device
 * resync and for Windows Agent policy reports, and checking Intune template settings against their
 * option dependencies. A map position comes from the device's own latitude and longitude when the
 * server reports IP geolocation as enabled. Otherwise it comes from the device's organization
 * location, with the device's LocationInfo text as the fallback. The save and send report paths
 * both build their ScheduleInfo through CreateWindowsAgentPolicyReportTask.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.HostedSolution;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
	public async Task<Location[]> GetDevicesLocations(DeviceTablePagedFilter filter, bool showOrgName = false)
	{
		ArgumentNullException.ThrowIfNull(filter, nameof(filter));
		// The same flag goes to the device query and picks which of the two position sources below
		// is used.
		bool apiGeolocationEnabled = await _proxyProvider.Servers.CheckIfIpGeolocationAPIEnabledAsync();
		DeviceMapInfo[] devices = await _proxyProvider.WindowsAgent.GetDevicesOnMapByFilterAsync(WebMapper.ToDevicesFilterPaged(filter), apiGeolocationEnabled);

		if (apiGeolocationEnabled == true)
		{
			// Devices missing either coordinate are dropped here rather than falling back to the
			// organization location or LocationInfo.
			var deivicesWithLatitudeLongitude = devices.Where(d => d.Longitude != null && d.Latitude != null);
			return deivicesWithLatitudeLongitude.Select(d => GetLocationPoint(showOrgName, d, BuildLocationLatLon((double?)d.Latitude, (double?)d.Longitude))).ToArray();
		}

		var locationsDictionary = new Dictionary<int, decimal[]>();
		// Each distinct (OrgItemId, OrganizationLocationId) pair is looked up once, and all the
		// lookups run concurrently. Devices without an organization location are left to the
		// LocationInfo fallback.
		var geoLocations = await Task.WhenAll(
			devices
				.Where(o => o.OrganizationLocationId != null)
				.Select(x => new { x.OrgItemId, x.OrganizationLocationId })
				.Distinct()
				.Select(async o =>
				{
					var organizationLocationId = (int)o.OrganizationLocationId;
					var geoLocation = await GetGeolocationByOrgLocationId(o.OrgItemId, o.OrganizationLocationId);
					return new { Value = organizationLocationId, GeoLocation = geoLocation };
				})
		);
		// Keys are the location id alone. A location id that came paired with two different
		// OrgItemIds would make ToDictionary throw on the repeated key.
		locationsDictionary = geoLocations.ToDictionary(o => o.Value, o => o.GeoLocation);

		var locations = new List<Location>();
		foreach (DeviceMapInfo device in devices)
		{
			decimal[] location = null;
			if (location == null)
			{
				// Takes the organization location's geolocation first; if that is absent or null,
				// the LocationInfo text is tried next.
				if (device.OrganizationLocationId != null)
				{
					if (locationsDictionary.ContainsKey((int)device.OrganizationLocationId))
					{
						location = locationsDictionary[(int)device.OrganizationLocationId];
					}
				}
			}

			if (location == null)
			{
				location = GetDeviceLocationFromInfo(device.LocationInfo);
			}

			// A device with no position from either source gets no marker, so the result can hold
			// fewer entries than devices.
			if (location != null)
			{
				locations.Add(GetLocationPoint(showOrgName, device, location));
			}
		}

		return locations.ToArray();
	}

	private decimal[] GetDeviceLocationFromInfo(string deviceLocationInfo)
	{
		try
		{
			if (!string.IsNullOrEmpty(deviceLocationInfo))
			{
				// LocationInfo is comma-separated decimals parsed with the invariant culture, e.g.
				// "51.5,-0.12" gives [51.5, -0.12]. Any parse failure yields null, which drops the
				// device.
				return deviceLocationInfo.Split(",").Select(s => decimal.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			}
		}
		catch
		{
			return null;
		}

		return null;
	}

	private static Location GetLocationPoint(bool showOrgName, DeviceMapInfo device, decimal[] location)
	{
		// Each device becomes its own marker with a single detail item, and the marker's status is
		// the device's status.
		return new Location
		{
			GeoLocation = location,
			Status = device.Status,
			Items = new List<LocationDetails>
			{
				new()
				{
					Url = GetDeviceUrl(device),
					Title = GetDeviceTitle(showOrgName, device),
					LastHeartbeat = device.LastHeartbeat
				}
			}
		};
	}

	private static string GetDeviceTitle(bool showOrgName, DeviceMapInfo device)
	{
		string showOrgNameString = string.Empty;
		if (showOrgName && !string.IsNullOrWhiteSpace(device.OrganizationName))
		{
			showOrgNameString = device.OrganizationName + ": ";
		}

		// With showOrgName true, organization "Sales", device "PC1" and user "user1", the title is
		// "Sales: PC1 (user1)". With no user it is "PC1 " and keeps the trailing space.
		return showOrgNameString + device.Name + ' '+(string.IsNullOrEmpty(device.CurrentUser)?"":'(' + device.CurrentUser + ')');
	}

	private static string GetDeviceUrl(DeviceMapInfo device)
	{
		// The device's Guid is sent as the account id and its numeric Id as the device id. The
		// route itself is built from the owner's UserId, PackageId and OrgItemId.
		return UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, device.UserId, device.PackageId, device.OrgItemId, new()
		{
			{ QueryParam.SpaceExchangeServer_All_AccountId, device.Guid.ToString() },
			{ QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, device.Id.ToString() },
		});
	}

	public async Task<TablePagedDataUi<ApplicationDeviceUi>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, TableSearchPagedFilter filter)
	{
		var data = await _proxyProvider.WindowsAgent.GetApplicationDevicesPagedAsync(
			orgItemId,
			applicationId,
			filter.PageSize,
			filter.PageIndex,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy);
		// Only the current page is mapped to UI rows, while Total keeps the server's full count
		// for the pager.
		return new TablePagedDataUi<ApplicationDeviceUi>
		{
			Data = data.Data.ToArray<ApplicationDeviceInfo, ApplicationDeviceUi>(WebMapper.ToApplicationDeviceUi),
			Total = data.Total,
		};
	}


	public async Task<int> StartResyncUnmanagedDevicesTask(int orgItemId, int packageId)
	{
		var organization = await _proxyProvider.Organizations.GetOrganizationAsync(orgItemId);

		// Schedule name and task parameter both come from the organization loaded above. The name
		// shows its display name and the parameter carries its OrganizationId string.
		var scheduleInfo = new ScheduleInfo
		{
			PackageId = packageId,
			TaskId = ScheduleTaskParamters.AzureManagedDevicesSyncTask.ScheduleTaskId,
			ScheduleName = $"Azure unmanaged devices sync ({organization.Name}, OrgItemId: {orgItemId})",
			ScheduleType = ScheduleType.Interval,
			FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
			ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
			Interval = 30 * 24 * 60 * 60,
			StartTime = DateTimeOffset.Now.AddMinutes(-1).DateTime,
			NextRun = DateTimeOffset.Now.AddMinutes(-1).DateTime,
			MaxExecutionTime = 60 * 60,
			Priority = SchedulePriority.Normal,
			Enabled = true,
			MonthDay = DateTimeOffset.UtcNow.Day,
			WeekDays = ScheduleWeekDays.Monday,
			HistoriesNumber = 0,
			Parameters = new ScheduleTaskParameterInfo[]
			{
				new()
				{
					TaskId = ScheduleTaskParamters.AzureManagedDevicesSyncTask.ScheduleTaskId,
					DataType = ScheduleTaskParameterType.String,
					ParameterId = ScheduleTaskParamters.AzureManagedDevicesSyncTask.OrganizationID,
					ParameterValue = organization.OrganizationId,
				}
			}
		};

		var scheduleId = await _proxyProvider.Scheduler.AddScheduleWithNoRestrictionsAsync(scheduleInfo);
		return scheduleId;
	}

	public async Task<IntuneSettingValidationResult> ValidateIntunePloicySettings(IntuneDeviceTemplateSettingUi[] settings)
	{
		// Settings are checked one by one, in order, each against the whole submitted set. The
		// first failure is returned and later settings are not checked. An empty array counts as
		// valid.
		foreach (var setting in settings)
		{
			var result = await ValidateSettingValues(setting, settings);
			if (!result.IsValid)
			{
				return result;
			}
		}

		return new IntuneSettingValidationResult { IsValid = true };
	}

	public async Task SaveWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
	{
		// Turning the schedule off deletes the stored schedule, which is identified by
		// model.ScheduleId, and builds nothing.
		if (!model.EnableSchedule)
		{
			await _proxyProvider.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
			return;
		}

		var schedule = CreateWindowsAgentPolicyReportTask(packageId, model, scheduled: true);

		var scheduleService = new ScheduleService(_proxyProvider);
		// A ScheduleId of 0 marks a report that has no schedule yet, so it is added. Any other id
		// updates the existing schedule.
		if (schedule.ScheduleId == 0)
		{
			await _proxyProvider.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
		}
		else
		{
			await scheduleService.UpdateScheduleWithNoRestrictions(schedule);
		}
	}

	public async Task SendWindowsAgentPolicyReport(int packageId, WindowsAgentPolicyReport model)
	{
		ArgumentNullException.ThrowIfNull(model, nameof(model));

		// These assignments change the caller's model as well. They make a one-off run that starts
		// a minute before now, so it is due at once.
		model.ScheduleType = ScheduleTypeUi.Once;
		model.StartTime = DateTimeOffset.Now.AddMinutes(-1);
		model.WeekDay = ScheduleWeekDaysUi.Monday;
		model.MonthDay = 1;

		var schedule = CreateWindowsAgentPolicyReportTask(packageId, model, scheduled: false);
		await _proxyProvider.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
	}

	private static ScheduleInfo CreateWindowsAgentPolicyReportTask(int packageId, WindowsAgentPolicyReport model, bool scheduled)
	{
		return new ScheduleInfo
		{
			ScheduleId = model.ScheduleId,
			PackageId = packageId,
			TaskId = "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT",
			ScheduleName = "Windows Agent Policy Report",
			ScheduleTypeId = model.ScheduleType.HasValue ? model.ScheduleType.Value.ToString() : ScheduleType.Interval.ToString(),
			FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
			ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
			Interval = 60 * 60,
			StartTime = model.StartTime,
			NextRun = DateTime.Now.AddMinutes(-1),
			MaxExecutionTime = 28800,
			Priority = SchedulePriority.Normal,
			Enabled = true,
			MonthDay = model.MonthDay,
			WeekDays = (ScheduleWeekDays)(model.WeekDay ?? ScheduleWeekDaysUi.Monday),
			HistoriesNumber = 0,
			NotificationGroupIds = model.NotificationGroupIds,
			Parameters = new[]
			{
				new ScheduleTaskParameterInfo
				{
					// The task reads the report settings from these parameters. A null
					// organization id is sent as an empty string, and the scheduled flag is sent
					// as "True" or "False".
					TaskId = "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT",
					DataType = ScheduleTaskParameterType.String,
					ParameterId = "EMAIL_ADDRESS_TO_NOTIFY",
					ParameterValue = model.Email,
				},
				new ScheduleTaskParameterInfo
				{
					TaskId = "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT",
					DataType = ScheduleTaskParameterType.String,
					ParameterId = "ORGANIZATION_ID",
					ParameterValue = model.OrganizationId?.ToString(CultureInfo.InvariantCulture) ?? string.Empty,
				},
				new ScheduleTaskParameterInfo
				{
					TaskId = "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT",
					DataType = ScheduleTaskParameterType.Bool,
					ParameterId = "SCHEDULED",
					ParameterValue = scheduled.ToString(CultureInfo.InvariantCulture),
				},
			}
		};
	}

	private async Task<IntuneSettingValidationResult> ValidateSettingValues(IntuneDeviceTemplateSettingUi setting, IntuneDeviceTemplateSettingUi[] settings)
	{
		var result = new IntuneSettingValidationResult { IsValid = true };
		if (string.IsNullOrEmpty(setting.Options))
		{
			return result;
		}

		// Options must be a JSON array of options. Malformed JSON throws from the deserializer
		// instead of returning a result.
		var deserialized = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options) ?? Array.Empty<IntuneOptionUi>();
		if (!deserialized.Any())
		{
			return result;
		}

		var hasDepended = ShouldCompareDepended(deserialized);

		if (!hasDepended)
		{
			return result;
		}

		IntuneOptionUi selected = GetSelectedOption(deserialized, setting.Value);
		var childSettings = await _proxyProvider.WindowsAgent.GetChildIntuneCatalogSettingsAsync(setting.SettingId);
		if (!childSettings.Any())
		{
			return result;
		}


		// These are the submitted settings that are children of this setting in the catalog.
		var selectedSettings = settings.Where(s => childSettings.Any(c => c.SettingId == s.SettingId)).ToArray();
		// Only non-required dependents of the chosen option count as allowed children.
		var selectedValueDependends = selected.DependedOnBy?.Where(s => s.Required == false).Select(s => s.SettingId).ToArray() ?? Array.Empty<string>();
		if (!selectedValueDependends.Any())
		{
			// When the chosen option allows no children and no option declares any non-required
			// dependents, there is nothing to compare, so the setting passes.
			if (!deserialized.Any(d => d.DependedOnBy != null && d.DependedOnBy.Any(s => s.Required == false)))
			{
				return result;
			}
		}

		// Given option A with dependents X and Y and option B with Z, selecting A while X and Z
		// are submitted flags Z's display name.
		var unDependendSettings = 	selectedSettings.Where(c => !string.IsNullOrEmpty(c.SettingId) && (!selectedValueDependends.Contains(c.SettingId)))
			.Select(s => s.DisplayName ?? string.Empty)
			.ToArray();
		if (!unDependendSettings.Any())
		{
			return result;
		}

		return new IntuneSettingValidationResult { IsValid = false, SettingName = setting.DisplayName, SettingValue = selected.DisplayName, NotCompatibleSettings = unDependendSettings };
	}
}
