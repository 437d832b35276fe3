/*
 * ASP.NET Core API controller that serves the DEX dashboard. It turns web-portal request DTOs into
 * a DexDashboardFilter for the WindowsAgent proxy and maps the results back into UI DTOs. Both
 * filtered endpoints pass through MapToEsFilter, which converts the band, the reason flags and the
 * connection type between the portal enums and the device-health enums. The paged device grid also
 * looks up each row's PackageId in one Organizations proxy call, and falls back to an empty map if
 * that call fails. The helper mappers are static and keep no state; the only fields are the
 * injected proxy provider and logger.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;
using WebPortalFilterReasonUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexReasonUi;
using WebPortalBandUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexBandUi;
using WebPortalRollupIssueUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexRollupIssueUi;
using DeviceHealthDexBand = TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexBand;
using DeviceHealthDexReason = TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexReason;
using DeviceHealthDexRollupIssue = TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth.DexRollupIssue;
using NetworkAdapterConnectionTypeEnum = TalleRex.EnterpriseServer.Base.WindowsAgent.Infos.NetworkAdapterConnectionTypeEnum;
using NetworkAdapterConnectionTypeEnumUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings.NetworkAdapterConnectionTypeEnumUi;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards
{
	/// <summary>
	/// Authorize at class level covers every action. With the route template, the actions resolve
	/// to paths such as api/Dashboards/DexDashboard/GetDexAggregates, because [controller] drops
	/// the Controller suffix.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Dashboards/[controller]/[action]")]
	public class DexDashboardController: ControllerBase, IDexDashboardController, IScopedService
	{
		/// <summary>
		/// Gives access to two remote services used here: WindowsAgent for the dashboard data and
		/// Organizations for resolving PackageId.
		/// </summary>
		private readonly IProxyProvider _proxies;
		private readonly Microsoft.Extensions.Logging.ILogger<DexDashboardController> _logger;

		public DexDashboardController(IProxyProvider proxies, Microsoft.Extensions.Logging.ILogger<DexDashboardController> logger)
		{
			_proxies = proxies;
			_logger = logger;
		}

		[HttpPost]
		public async System.Threading.Tasks.Task<DexOrgUi[]> GetOrgsWithDexDevices(int userId)
		{
			// Only the org id and name are copied into the UI shape.
			var orgs = await _proxies.WindowsAgent.GetOrgsWithAgentDevicesAsync(userId);
			return orgs.Select(o => new DexOrgUi
			{
				OrgItemId = o.OrgItemId,
				Name = o.Name
			}).ToArray();
		}

		[HttpPost]
		public async System.Threading.Tasks.Task<DexAggregatesUi> GetDexAggregates(DexAggregatesRequest request)
		{
			// Uses the same filter mapping as the paged device grid, so the counts and the grid
			// agree on which devices are included.
			var aggs = await _proxies.WindowsAgent.GetDexDashboardAggregatesAsync(MapToEsFilter(request));

			// Ranking and LocationOptions are null-coalesced to empty arrays, so the client always
			// gets an array. FactorCounts is expanded to one entry per reason, even when the count
			// is zero.
			return new DexAggregatesUi
			{
				Total = aggs.Total,
				Healthy = aggs.Healthy,
				Caution = aggs.Caution,
				Degraded = aggs.Degraded,
				Critical = aggs.Critical,
				NoScore = aggs.NoScore,
				FactorCounts = MapFactorCounts(aggs.FactorCounts),
				Ranking = (aggs.Ranking ?? Array.Empty<DexDashboardRankingRow>()).Select(r => new DexRankingRowUi
				{
					GroupName = r.GroupName,
					AvgDexScoreOverall = r.AvgDexScoreOverall,
					DeviceCount = r.DeviceCount,
					OrgItemId = r.OrgItemId
				}).ToArray(),
				HasMultipleLocations = aggs.HasMultipleLocations,
				LocationOptions = aggs.LocationOptions ?? Array.Empty<string>()
			};
		}

		[HttpPost]
		public async System.Threading.Tasks.Task<TablePagedDataUi<DexDeviceUi>> GetDexDevicesPaged(DexDevicesPagedRequest request)
		{
			// The paged request goes through the same mapper as the aggregates request. Only the
			// paging and ordering fields are added on top.
			var esFilter = MapToEsFilter(request);
			esFilter.PageIndex = request.PageIndex;
			// A PageSize of zero or less falls back to 25; for example, PageSize -1 gives 25.
			// PageIndex and OrderBy are passed through unchecked.
			esFilter.PageSize = request.PageSize > 0 ? request.PageSize : 25;
			esFilter.OrderBy = request.OrderBy;

			var result = await _proxies.WindowsAgent.GetDexDashboardDevicesPagedAsync(esFilter);
			// A null Items list is treated as an empty page. Total still comes from result.Count.
			var items = result.Items ?? new List<DeviceDexDiagnostic>();

			// Resolve PackageId (parent Enterprise organization) once for the whole page so
			// the frontend can build a links-only OrganizationContext for each row without
			// triggering a per-row "load organization" round-trip.
			var packageIdsByOrg = await ResolvePackageIdsByOrg(items.Select(d => d.OrgItemId));

			// A row whose org is missing from the map gets PackageId 0 through GetValueOrDefault.
			// This covers ids of 0 or less and a failed lookup.
			return new TablePagedDataUi<DexDeviceUi>
			{
				Data = items.Select(d => MapToDexDeviceUi(d, packageIdsByOrg.GetValueOrDefault(d.OrgItemId))).ToArray(),
				Total = result.Count
			};
		}

		// ----------------------------------------------------------------- helpers

		// Single bulk call to GetOrganizationsByIds covers the whole page. Any failure of the
		// lookup is non-fatal: we log and return an empty map so the rest of the
		// grid still renders. The frontend gracefully disables the device-details link per-row
		// whenever PackageId is missing.
		private async System.Threading.Tasks.Task<Dictionary<int, int>> ResolvePackageIdsByOrg(IEnumerable<int> orgItemIds)
		{
			// Ids of 0 or less are dropped and duplicates removed; for example, [5, 5, 0, 7]
			// becomes [5, 7]. If nothing is left, the remote call is skipped entirely.
			var distinctIds = orgItemIds.Where(id => id > 0).Distinct().ToArray();
			if (distinctIds.Length == 0)
			{
				return new Dictionary<int, int>();
			}

			try
			{
				var orgRows = await _proxies.Organizations.GetOrganizationsByIdsAsync(distinctIds);

				// ToDictionary throws if the service returns two rows with the same Id. Because
				// that happens inside the try, it ends in the same logged warning and empty map as
				// a failed call.
				return orgRows.ToDictionary(o => o.Id, o => o.PackageId);
			}
			catch (Exception ex)
			{
				// Every exception is caught here. The number of distinct org ids is logged as the
				// structured Count property.
				_logger.LogWarning(ex, "GetOrganizationsByIds failed while resolving PackageId for the DEX Dashboard device grid ({Count} org id(s)); device-details links will be disabled for this page.", distinctIds.Length);
				return new Dictionary<int, int>();
			}
		}

		/// <summary>
		/// FilterBand is converted only when the request sets it, otherwise it stays null. A
		/// reasons mask of None becomes null, and an unlisted connection type becomes null.
		/// </summary>
		private static DexDashboardFilter MapToEsFilter(DexAggregatesRequest request)
		{
			return new DexDashboardFilter
			{
				OrgItemId = request.OrgItemId,
				UserId = request.UserId,
				FilterBand = request.FilterBand.HasValue ? MapBandToEs(request.FilterBand.Value) : (DeviceHealthDexBand?)null,
				FilterNoScore = request.FilterNoScore,
				OsCaptionContainsAny = request.OsCaptionContainsAny,
				DexReasonsMask = MapReasonsMaskToEs(request.DexReasonsMask),
				ConnectionType = MapConnectionTypeToEs(request.ConnectionType),
				LocationNamesIn = request.LocationNamesIn
			};
		}

		/// <summary>
		/// Any value other than Healthy, Caution or Degraded maps to Critical, including Critical
		/// itself and undefined numeric values.
		/// </summary>
		private static DeviceHealthDexBand MapBandToEs(WebPortalBandUi band) => band switch
		{
			WebPortalBandUi.Healthy => DeviceHealthDexBand.Healthy,
			WebPortalBandUi.Caution => DeviceHealthDexBand.Caution,
			WebPortalBandUi.Degraded => DeviceHealthDexBand.Degraded,
			_ => DeviceHealthDexBand.Critical
		};

		/// <summary>
		/// A null input, and any UI value other than Wired, Wifi or Virtual, is passed on as null.
		/// </summary>
		private static NetworkAdapterConnectionTypeEnum? MapConnectionTypeToEs(NetworkAdapterConnectionTypeEnumUi? type) => type switch
		{
			NetworkAdapterConnectionTypeEnumUi.Wired => NetworkAdapterConnectionTypeEnum.Wired,
			NetworkAdapterConnectionTypeEnumUi.Wifi => NetworkAdapterConnectionTypeEnum.Wifi,
			NetworkAdapterConnectionTypeEnumUi.Virtual => NetworkAdapterConnectionTypeEnum.Virtual,
			_ => null
		};

		/// <summary>
		/// Mirrors MapBandToEs: unlisted values fall back to Critical.
		/// </summary>
		private static WebPortalBandUi MapBandToUi(DeviceHealthDexBand band) => band switch
		{
			DeviceHealthDexBand.Healthy => WebPortalBandUi.Healthy,
			DeviceHealthDexBand.Caution => WebPortalBandUi.Caution,
			DeviceHealthDexBand.Degraded => WebPortalBandUi.Degraded,
			_ => WebPortalBandUi.Critical
		};

		/// <summary>
		/// Flags are translated by name, one at a time, so the two enums do not need the same bit
		/// positions. For example, Cpu|Wifi becomes the device-health Cpu|Wifi, which is returned
		/// as an int. UI flags outside these ten are dropped. None returns null rather than 0.
		/// </summary>
		private static int? MapReasonsMaskToEs(WebPortalFilterReasonUi mask)
		{
			if (mask == WebPortalFilterReasonUi.None)
			{
				return null;
			}

			var esMask = DeviceHealthDexReason.None;
			if (mask.HasFlag(WebPortalFilterReasonUi.Cpu)) esMask |= DeviceHealthDexReason.Cpu;
			if (mask.HasFlag(WebPortalFilterReasonUi.Memory)) esMask |= DeviceHealthDexReason.Memory;
			if (mask.HasFlag(WebPortalFilterReasonUi.DiskCapacity)) esMask |= DeviceHealthDexReason.DiskCapacity;
			if (mask.HasFlag(WebPortalFilterReasonUi.DiskPerformance)) esMask |= DeviceHealthDexReason.DiskPerformance;
			if (mask.HasFlag(WebPortalFilterReasonUi.DexEvents)) esMask |= DeviceHealthDexReason.DexEvents;
			if (mask.HasFlag(WebPortalFilterReasonUi.Connectivity)) esMask |= DeviceHealthDexReason.Connectivity;
			if (mask.HasFlag(WebPortalFilterReasonUi.Gpu)) esMask |= DeviceHealthDexReason.Gpu;
			if (mask.HasFlag(WebPortalFilterReasonUi.Hardware)) esMask |= DeviceHealthDexReason.Hardware;
			if (mask.HasFlag(WebPortalFilterReasonUi.Wifi)) esMask |= DeviceHealthDexReason.Wifi;
			if (mask.HasFlag(WebPortalFilterReasonUi.UpdateHealth)) esMask |= DeviceHealthDexReason.UpdateHealth;
			return (int)esMask;
		}

		/// <summary>
		/// The reverse of MapReasonsMaskToEs, also by name. Device-health flags outside the ten
		/// listed are dropped, and an input of None returns None.
		/// </summary>
		private static WebPortalFilterReasonUi MapReasonToUi(DeviceHealthDexReason reason)
		{
			var ui = WebPortalFilterReasonUi.None;
			if (reason.HasFlag(DeviceHealthDexReason.Cpu)) ui |= WebPortalFilterReasonUi.Cpu;
			if (reason.HasFlag(DeviceHealthDexReason.Memory)) ui |= WebPortalFilterReasonUi.Memory;
			if (reason.HasFlag(DeviceHealthDexReason.DiskCapacity)) ui |= WebPortalFilterReasonUi.DiskCapacity;
			if (reason.HasFlag(DeviceHealthDexReason.DiskPerformance)) ui |= WebPortalFilterReasonUi.DiskPerformance;
			if (reason.HasFlag(DeviceHealthDexReason.DexEvents)) ui |= WebPortalFilterReasonUi.DexEvents;
			if (reason.HasFlag(DeviceHealthDexReason.Connectivity)) ui |= WebPortalFilterReasonUi.Connectivity;
			if (reason.HasFlag(DeviceHealthDexReason.Gpu)) ui |= WebPortalFilterReasonUi.Gpu;
			if (reason.HasFlag(DeviceHealthDexReason.Hardware)) ui |= WebPortalFilterReasonUi.Hardware;
			if (reason.HasFlag(DeviceHealthDexReason.Wifi)) ui |= WebPortalFilterReasonUi.Wifi;
			if (reason.HasFlag(DeviceHealthDexReason.UpdateHealth)) ui |= WebPortalFilterReasonUi.UpdateHealth;
			return ui;
		}

		/// <summary>
		/// The short is cast directly to the device-health reason enum and then mapped by flag, so
		/// a value that combines several bits yields several UI flags. Null stays null.
		/// </summary>
		private static WebPortalFilterReasonUi? MapTopIssueFactor(short? bit)
		{
			if (bit is null)
			{
				return null;
			}

			return MapReasonToUi((DeviceHealthDexReason)bit.Value);
		}

		/// <summary>
		/// None and any value not listed map to null, the same as a missing issue.
		/// </summary>
		private static WebPortalRollupIssueUi? MapRollupIssueToUi(DeviceHealthDexRollupIssue? issue) => issue switch
		{
			DeviceHealthDexRollupIssue.None => null,
			DeviceHealthDexRollupIssue.Ping => WebPortalRollupIssueUi.Ping,
			DeviceHealthDexRollupIssue.Wifi => WebPortalRollupIssueUi.Wifi,
			DeviceHealthDexRollupIssue.Storage => WebPortalRollupIssueUi.Storage,
			DeviceHealthDexRollupIssue.LogonTime => WebPortalRollupIssueUi.LogonTime,
			DeviceHealthDexRollupIssue.Audit => WebPortalRollupIssueUi.Audit,
			DeviceHealthDexRollupIssue.LatestPatch => WebPortalRollupIssueUi.LatestPatch,
			null => null,
			_ => null
		};

		/// <summary>
		/// Walks every defined reason value in the enum's own order and skips None. Reasons missing
		/// from the dictionary get a count of 0, because TryGetValue leaves the out value at its
		/// default.
		/// </summary>
		private static DexFactorCountUi[] MapFactorCounts(Dictionary<DeviceHealthDexReason, int> factorCounts)
		{
			var items = new List<DexFactorCountUi>();

			foreach (var reason in Enum.GetValues<DeviceHealthDexReason>())
			{
				if (reason == DeviceHealthDexReason.None)
				{
					continue;
				}

				factorCounts.TryGetValue(reason, out var count);
				items.Add(new DexFactorCountUi
				{
					Factor = MapReasonToUi(reason),
					Count = count
				});
			}

			return items.ToArray();
		}

		/// <summary>
		/// A null Name or OsCaption becomes an empty string. The other strings are copied as they
		/// are, and a null DexBand stays null.
		/// </summary>
		private static DexDeviceUi MapToDexDeviceUi(DeviceDexDiagnostic d, int packageId) => new()
		{
			DeviceId = d.DeviceId,
			Guid = d.Guid,
			Name = d.Name ?? "",
			Online = d.Online,
			OrganizationName = d.OrganizationName,
			OrgItemId = d.OrgItemId,
			PackageId = packageId,
			LocationName = d.LocationName,
			CurrentUser = d.CurrentUser,
			OsCaption = d.OsCaption ?? "",
			DexScoreOverall = d.DexScoreOverall,
			DexBand = d.DexBand is null ? null : MapBandToUi(d.DexBand.Value),
			TopIssueFactor = MapTopIssueFactor(d.TopIssueFactor),
			TopIssueText = d.TopIssueText,
			RollupIssue = MapRollupIssueToUi(d.RollupIssue),
			ScreenConnectId = d.ScreenConnectId,
			ScreenConnectIntegration = d.ScreenConnectIntegration
		};
	}
}
