/*
 * Shows a device's agent details and lists its pending Windows updates by category, letting the
 * user hide one update at a time. Hiding asks for confirmation, calls the devices controller,
 * writes the title and a UTC timestamp to browser sessionStorage, removes the update from every
 * category list and recomputes the device's update status. After the first render, stored entries
 * for this device that are younger than the grace period strip matching titles from the loaded
 * data again, so a recently hidden update stays out of the lists. Both paths notify the parent
 * through OnUpdateHidden and then re-render.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using JsonSerializer = System.Text.Json.JsonSerializer;
using LocalizationHelper = TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
	public partial class AgentInfo : ComponentBase
	{
		[Parameter]
		public int OrgItemId { get; set; }

		[Parameter]
		public DeviceInfoUi DeviceInfo { get; set; }

		[Parameter]
		public AuthUser User { get; set; }

		[Parameter]
		public TelemetryInfoUi[] TelemetryData { get; set; }

		[Parameter]
		public EventCallback OnUpdateHidden { get; set; }

		[Inject]
		protected IDevicesController DevicesController { get; set; }
		
		[Inject]
		protected IJSRuntime JS { get; set; }

		/// <summary>
		/// Currently selected agent tab; HideUpdateAsync switches it to Os when the last update is
		/// hidden, because every update tab would then be empty.
		/// </summary>
		private AgentInfoTab _selectedTab;

		/// <summary>
		/// The property pattern yields false when DeviceInfo is null, so both flags must be present
		/// and true.
		/// </summary>
		private bool IpGeolocationDetailsVisible => DeviceInfo is { GeolocationEnabled: true, GeolocationApiEnabled: true };

		private bool TelemetryEnabled => DeviceInfo is { TelemetryEnabled: true };

		/// <summary>
		/// Needs the integration flag and a non-empty ScreenConnect id; a null DeviceInfo or any
		/// null link in the chain gives false.
		/// </summary>
		private bool TimelineEnabled => DeviceInfo is { ScreenConnectIntegration: true } && !string.IsNullOrEmpty(DeviceInfo?.Info?.SystemInfo?.ScreenConnectId);

		/// <summary> Restores hidden updates from sessionStorage after render (prerender-safe). </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Only the first render reads storage, so later re-renders do not filter the lists
			// again.
			if (firstRender)
			{
				await FilterRecentlyHiddenUpdates();
			}
		}

		/// <summary>
		/// Returns the list of <see cref="AgentInfoTab"/> IDs that have non-empty update lists relevant
		/// for the "Updates" dropdown.
		/// </summary>
		private AgentInfoTab[] GetUpdatesTabIds()
		{
			UpdatesUi updates = DeviceInfo?.Info?.SystemInfo?.Updates;
			
			if (updates == null)
			{
				return Array.Empty<AgentInfoTab>();
			}

			// The order of these checks is the order of the dropdown entries; a null list compares
			// as false against 0 and is skipped like an empty one.
			List<AgentInfoTab> tabs = new List<AgentInfoTab>();

			if (updates.CriticalUpdates?.Count > 0) tabs.Add(AgentInfoTab.CriticalUpdates);
			if (updates.DefinitionUpdates?.Count > 0) tabs.Add(AgentInfoTab.DefinitionUpdates);
			if (updates.Drivers?.Count > 0) tabs.Add(AgentInfoTab.Drivers);
			if (updates.FeaturePacks?.Count > 0) tabs.Add(AgentInfoTab.FeaturePacks);
			if (updates.SecurityUpdates?.Count > 0) tabs.Add(AgentInfoTab.SecurityUpdates);
			if (updates.ServicePacks?.Count > 0) tabs.Add(AgentInfoTab.ServicePacks);
			if (updates.Tools?.Count > 0) tabs.Add(AgentInfoTab.Tools);
			if (updates.UpdateRollups?.Count > 0) tabs.Add(AgentInfoTab.UpdateRollups);
			if (updates.Updates?.Count > 0) tabs.Add(AgentInfoTab.Updates);
			if (updates.FailedUpdates?.Count > 0) tabs.Add(AgentInfoTab.FailedUpdates);

			return tabs.ToArray();
		}

		private async Task HideUpdateAsync(Update update)
		{
			// Without a title there is nothing to send to the server or to match in storage later.
			if (DeviceInfo == null || string.IsNullOrEmpty(update.Title))
			{
				return;
			}

			bool confirmed = await JsHelper.Confirm(JS, string.Format(LocalizationHelper.Localize<AgentInfo>(this, "Confirm_HideUpdate"), update.Title));
			if (!confirmed)
			{
				return;
			}

			try
			{
				// The server call comes first; if it throws, nothing is stored or removed and only
				// the error toast is shown.
				await DevicesController.HideWindowsUpdate(DeviceInfo.Id, update.Title);
				await SaveHiddenUpdate(DeviceInfo.Id, update.Title);
				RemoveUpdateFromLists(update);

				// If no updates remain, the status becomes Success. Otherwise an Error status
				// drops to Warning only when none of the critical categories remain; for example,
				// with only Drivers and an optional entry in Updates left, Error becomes Warning.
				if (!HasAnyUpdates())
				{
					_selectedTab = AgentInfoTab.Os;
					DeviceInfo.UpdatesStatus = DeviceStatusUi.Success;
				}
				else if (DeviceInfo.UpdatesStatus == DeviceStatusUi.Error && !HasAnyCriticalUpdates())
				{
					DeviceInfo.UpdatesStatus = DeviceStatusUi.Warning;
				}

				// The parent is notified before this component re-renders and shows the toast.
				await OnUpdateHidden.InvokeAsync();
				StateHasChanged();
				await JsHelper.ToastSuccess(JS, string.Format(LocalizationHelper.Localize<AgentInfo>(this, "Success_UpdateHidden"), update.Title));
			}
			catch (Exception)
			{
				await JsHelper.ToastError(JS, LocalizationHelper.Localize<AgentInfo>(this, "Error_HideUpdateFailed"));
			}
		}

		private void RemoveUpdateFromLists(Update update)
		{
			UpdatesUi updates = DeviceInfo?.Info?.SystemInfo?.Updates;
			if (updates == null)
			{
				return;
			}

			// List.Remove takes out the first item equal to this update in each list that contains
			// it, so the update leaves every category it appeared in.
			updates.CriticalUpdates?.Remove(update);
			updates.DefinitionUpdates?.Remove(update);
			updates.Drivers?.Remove(update);
			updates.FeaturePacks?.Remove(update);
			updates.SecurityUpdates?.Remove(update);
			updates.ServicePacks?.Remove(update);
			updates.Tools?.Remove(update);
			updates.UpdateRollups?.Remove(update);
			updates.Updates?.Remove(update);
			updates.FailedUpdates?.Remove(update);
		}

		private bool HasAnyUpdates()
		{
			UpdatesUi updates = DeviceInfo?.Info?.SystemInfo?.Updates;
			if (updates == null)
			{
				return false;
			}

			return (updates.CriticalUpdates?.Count > 0) ||
				   (updates.DefinitionUpdates?.Count > 0) ||
				   (updates.Drivers?.Count > 0) ||
				   (updates.FeaturePacks?.Count > 0) ||
				   (updates.SecurityUpdates?.Count > 0) ||
				   (updates.ServicePacks?.Count > 0) ||
				   (updates.Tools?.Count > 0) ||
				   (updates.UpdateRollups?.Count > 0) ||
				   (updates.Updates?.Count > 0) ||
				   (updates.FailedUpdates?.Count > 0);
		}

		/// <summary>
		/// Defines the update lists that keep an Error status. In Updates only entries that are not
		/// optional count, and definition, driver, feature pack and tool lists are ignored.
		/// </summary>
		private bool HasAnyCriticalUpdates()
		{
			UpdatesUi updates = DeviceInfo?.Info?.SystemInfo?.Updates;
			if (updates == null)
			{
				return false;
			}

			return (updates.CriticalUpdates?.Count > 0) ||
				   (updates.SecurityUpdates?.Count > 0) ||
				   (updates.ServicePacks?.Count > 0) ||
				   (updates.UpdateRollups?.Count > 0) ||
				   (updates.Updates?.Any(x => !x.IsOptional) ?? false) ||
				   (updates.FailedUpdates?.Count > 0);
		}

		private async Task FilterRecentlyHiddenUpdates()
		{
			UpdatesUi updates = DeviceInfo?.Info?.SystemInfo?.Updates;

			if (DeviceInfo == null || updates == null)
			{
				return;
			}

			List<HiddenUpdateEntry> entries = await GetHiddenUpdates();

			if (entries.Count == 0)
			{
				return;
			}

			DateTime now = DateTime.UtcNow;

			// Keeps only this device's entries hidden less than HideGracePeriod ago; with 15
			// minutes, an entry hidden 10 minutes ago applies and one hidden 20 minutes ago does
			// not.
			List<HiddenUpdateEntry> forDevice = entries.Where(e =>
				e.DeviceId == DeviceInfo.Id && now - new DateTime(e.HiddenAtTicks, DateTimeKind.Utc) < HideGracePeriod).ToList();

			if (forDevice.Count == 0)
			{
				return;
			}

			// Titles match case-insensitively here, unlike the equality-based removal used right
			// after hiding.
			HashSet<string> titles = new HashSet<string>(forDevice.Select(e => e.Title), StringComparer.OrdinalIgnoreCase);
			bool changed = false;

			// The compound |= is used instead of || so that every list is filtered even after one
			// has already changed.
			changed |= RemoveByTitle(updates.CriticalUpdates, titles);
			changed |= RemoveByTitle(updates.DefinitionUpdates, titles);
			changed |= RemoveByTitle(updates.Drivers, titles);
			changed |= RemoveByTitle(updates.FeaturePacks, titles);
			changed |= RemoveByTitle(updates.SecurityUpdates, titles);
			changed |= RemoveByTitle(updates.ServicePacks, titles);
			changed |= RemoveByTitle(updates.Tools, titles);
			changed |= RemoveByTitle(updates.UpdateRollups, titles);
			changed |= RemoveByTitle(updates.Updates, titles);
			changed |= RemoveByTitle(updates.FailedUpdates, titles);

			
			if (changed)
			{
				await OnUpdateHidden.InvokeAsync();
				StateHasChanged();
			}
		}

		private static bool RemoveByTitle(List<Update> list, HashSet<string> titles)
		{
			if (list == null || list.Count == 0)
			{
				return false;
			}

			// Updates with a null title are never removed; the result is true only if at least one
			// item went.
			return list.RemoveAll(u => u.Title != null && titles.Contains(u.Title)) > 0;
		}

		private async Task SaveHiddenUpdate(int deviceId, string title)
		{
			List<HiddenUpdateEntry> entries = await GetHiddenUpdates();
			DateTime now = DateTime.UtcNow;
			// Expired entries for all devices are pruned before the new one is added, so storage
			// only holds entries from the last grace period.
			entries.RemoveAll(e => now - new DateTime(e.HiddenAtTicks, DateTimeKind.Utc) >= HideGracePeriod);
			entries.Add(new HiddenUpdateEntry(deviceId, title, now.Ticks));
			string json = JsonSerializer.Serialize(entries);
			await JS.InvokeVoidAsync("sessionStorage.setItem", HiddenUpdatesStorageKey, json);
		}

		private async Task<List<HiddenUpdateEntry>> GetHiddenUpdates()
		{
			try
			{
				string json = await JS.InvokeAsync<string>("sessionStorage.getItem", HiddenUpdatesStorageKey);
				if (string.IsNullOrEmpty(json))
				{
					return new List<HiddenUpdateEntry>();
				}

				// A missing key, invalid JSON or an interop failure all yield an empty list, so
				// filtering then does nothing.
				return JsonSerializer.Deserialize<List<HiddenUpdateEntry>>(json) ?? new List<HiddenUpdateEntry>();
			}
			catch
			{
				return new List<HiddenUpdateEntry>();
			}
		}

		/// <summary>
		/// HiddenAtTicks holds the UTC tick count of the hide, which is rebuilt as a UTC DateTime
		/// when compared with the current time.
		/// </summary>
		private record HiddenUpdateEntry(int DeviceId, string Title, long HiddenAtTicks);

		private static readonly TimeSpan HideGracePeriod = TimeSpan.FromMinutes(15);
		private const string HiddenUpdatesStorageKey = "cynedex_hidden_updates";

	}
}
