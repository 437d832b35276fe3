/*
 * Serves the Windows Update dashboard: organization lists, status aggregates, a paged device table
 * and the quality-age thresholds, each through an authorized POST action. Every action builds a
 * request for the WindowsAgent proxy from its input, awaits it and copies the reply into UI DTOs.
 * The aggregate and device actions share the UpdateDashboardFilter shape, but only the device
 * query adds paging, ordering and a status filter. Private helpers translate status values in both
 * directions between UI and server enums. Device rows compute their age against a single timestamp
 * taken per request.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Dashboards
{
    [Authorize]
    [ApiController]
    [Route("api/Dashboards/[controller]/[action]")]
    public class WindowsUpdateDashboardController : ControllerBase, IWindowsUpdateDashboardController, IScopedService
    {
        /// <summary>
        /// Injected proxy set; it is the only dependency, and every action reaches the server
        /// through its WindowsAgent member.
        /// </summary>
        private readonly IProxyProvider _proxies;

        public WindowsUpdateDashboardController(IProxyProvider proxies)
        {
            _proxies = proxies;
        }

        [HttpPost]
        public async Task<WudOrgUi[]> GetOrgsWithAgentDevices(int userId)
        {
            var orgItems = await _proxies.WindowsAgent.GetOrgsWithAgentDevicesAsync(userId);
            // Only the organization item id and name reach the client; any other field on the
            // returned items is dropped.
            return orgItems.Select(o => new WudOrgUi { OrgItemId = o.OrgItemId, Name = o.Name }).ToArray();
        }

        [HttpPost]
        public async Task<WudAggregatesUi> GetUpdateAggregates(WudAggregatesRequest request)
        {
            // The aggregate filter sends SettingId, which the device query does not, and omits
            // paging, ordering and StatusFilter, so the counts cover the whole filtered set.
            UpdateDashboardAggregates result = await _proxies.WindowsAgent.GetUpdateDashboardAggregatesAsync(
                new UpdateDashboardFilter
                {
                    OrgItemId = request.OrgItemId,
                    SettingId = request.SettingId,
                    UserId = request.UserId,
                    OsTypes = request.OsTypes,
                    OsEditions = request.OsEditions,
                    OsDisplayVersions = request.OsDisplayVersions,
                    Locations = request.Locations,
                    NameSearch = request.NameSearch,
                    QualityCurrentMaxDays = request.QualityCurrentMaxDays,
                    QualityExposedMaxDays = request.QualityExposedMaxDays
                });
            // Counts are copied one for one, and the three option arrays come back with them, so
            // one call fills both the summary tiles and the filter choices.
            return new WudAggregatesUi
            {
                TotalDevices = result.TotalDevices,
                FeatureCurrent = result.FeatureCurrent,
                FeatureExposed = result.FeatureExposed,
                FeatureCritical = result.FeatureCritical,
                FeatureUnknown = result.FeatureUnknown,
                QualityCurrent = result.QualityCurrent,
                QualityExposed = result.QualityExposed,
                QualityCritical = result.QualityCritical,
                QualityUnknown = result.QualityUnknown,
                OverallCritical = result.OverallCritical,
                OverallExposed = result.OverallExposed,
                OverallCurrent = result.OverallCurrent,
                OverallUnknown = result.OverallUnknown,
                CloudUpdateNotEvaluated = result.CloudUpdateNotEvaluated,
                CloudUpdateNotReady = result.CloudUpdateNotReady,
                CloudUpdateReadyForWufb = result.CloudUpdateReadyForWufb,
                CloudUpdateReadyForWufbAndAutopatch = result.CloudUpdateReadyForWufbAndAutopatch,
                CloudUpdateNotEntraJoined = result.CloudUpdateNotEntraJoined,
                CloudUpdateNotIntuneEnrolled = result.CloudUpdateNotIntuneEnrolled,
                CloudUpdateUnsupportedOsBuild = result.CloudUpdateUnsupportedOsBuild,
                CloudUpdateGpoManaged = result.CloudUpdateGpoManaged,
                CloudUpdateNoQualifyingLicense = result.CloudUpdateNoQualifyingLicense,
                CloudUpdateNoResolvableUser = result.CloudUpdateNoResolvableUser,
                CloudUpdateTransitionPending = result.CloudUpdateTransitionPending,
                CloudUpdateTransitionCompleted = result.CloudUpdateTransitionCompleted,
                CloudUpdateTransitionError = result.CloudUpdateTransitionError,
                OsEditionOptions = result.OsEditionOptions,
                OsDisplayVersionOptions = result.OsDisplayVersionOptions,
                LocationOptions = result.LocationOptions
            };
        }

        [HttpPost]
        public async Task<TablePagedDataUi<WudDeviceUi>> GetDevicesForOrgPaged(WudDevicesPagedRequest request)
        {
            // A PageSize of zero or less falls back to 25. For example, a request with PageSize 0
            // and PageIndex 2 asks for the third page of 25 rows, if indexing is zero-based.
            // PageIndex itself is passed on unchecked.
            DeviceUpdateDiagnosticsResult result = await _proxies.WindowsAgent.GetDashboardDevicesPagedAsync(
                new UpdateDashboardFilter
                {
                    OrgItemId = request.OrgItemId,
                    UserId = request.UserId,
                    PageIndex = request.PageIndex,
                    PageSize = request.PageSize > 0 ? request.PageSize : 25,
                    OrderBy = request.OrderBy,
                    OsTypes = request.OsTypes,
                    OsEditions = request.OsEditions,
                    OsDisplayVersions = request.OsDisplayVersions,
                    Locations = request.Locations,
                    NameSearch = request.NameSearch,
                    QualityCurrentMaxDays = request.QualityCurrentMaxDays,
                    QualityExposedMaxDays = request.QualityExposedMaxDays,
                    StatusFilter = MapStatusFilter(request.StatusFilter)
                });

            // One timestamp is taken before mapping, so every row on the page measures
            // DaysSinceUpdate against the same instant.
            DateTime now = DateTime.UtcNow;
            // A null Items list is treated as empty, giving an empty Data array instead of an
            // exception.
            WudDeviceUi[] data = (result.Items ?? new List<DeviceUpdateDiagnostic>())
                .Select(d => MapToWudDeviceUi(d, now))
                .ToArray();

            // Total uses the result's Count, the figure the client pages against, rather than the
            // length of this page.
            return new TablePagedDataUi<WudDeviceUi>
            {
                Data = data,
                Total = result.Count
            };
        }

        [HttpPost]
        public async Task<WudQualityThresholdsUi> GetQualityThresholds()
        {
            UpdateDashboardQualityThresholds result = await _proxies.WindowsAgent.GetUpdateDashboardQualityThresholdsAsync();
            return new WudQualityThresholdsUi
            {
                CurrentMaxDays = result.CurrentMaxDays,
                ExposedMaxDays = result.ExposedMaxDays
            };
        }

        [HttpPost]
        public async Task SaveQualityThresholds(WudQualityThresholdsUi thresholds)
        {
            // The save reports its outcome as an integer code instead of throwing.
            int code = await _proxies.WindowsAgent.SaveUpdateDashboardQualityThresholdsAsync(
                new UpdateDashboardQualityThresholds
                {
                    CurrentMaxDays = thresholds.CurrentMaxDays,
                    ExposedMaxDays = thresholds.ExposedMaxDays
                });
            // Only codes that ApiExceptionHelper classes as errors raise an exception; any other
            // code ends the action normally with no body.
            if (ApiExceptionHelper.IsError(code))
            {
                // An empty argument collection is passed, so the exception carries only the code.
                throw ApiExceptionHelper.CreateApiException(code, []);
            }
        }

        /// <summary>
        /// Turns the UI status into the server filter: Critical, Exposed and Current map to the
        /// Feature members and Unknown maps to Unknown. A null status yields null, which leaves
        /// StatusFilter unset and applies no status filter.
        /// </summary>
        private static WindowsUpdateDashboardStatus? MapStatusFilter(WudStatus? status)
        {
            return status switch
            {
                WudStatus.Critical => WindowsUpdateDashboardStatus.FeatureCritical,
                WudStatus.Exposed => WindowsUpdateDashboardStatus.FeatureExposed,
                WudStatus.Current => WindowsUpdateDashboardStatus.FeatureCurrent,
                WudStatus.Unknown => WindowsUpdateDashboardStatus.Unknown,
                _ => null
            };
        }

        /// <summary>
        /// Null Name, OsCaption and OsBuildNumber become empty strings, while OsDisplayVersion,
        /// location and organization names stay nullable. DaysSinceUpdate converts the last update
        /// to UTC, subtracts it from now and truncates the fractional days toward zero, so an
        /// update 10.7 days ago shows 10. With no update date it stays null.
        /// </summary>
        private static WudDeviceUi MapToWudDeviceUi(DeviceUpdateDiagnostic d, DateTime now)
        {
            return new WudDeviceUi
            {
                DeviceId = d.DeviceId,
                DeviceGuid = d.Guid,
                Name = d.Name ?? "",
                OsCaption = d.OsCaption ?? "",
                OsBuildNumber = d.OsBuildNumber ?? "",
                OsDisplayVersion = d.OsDisplayVersion,
                FeatureStatus = MapStatus(d.DashboardFeatureStatus),
                QualityStatus = MapStatus(d.DashboardQualityStatus),
                LastWindowsUpdate = d.DateOfLastWindowsUpdate,
                DaysSinceUpdate = d.DateOfLastWindowsUpdate.HasValue
                    ? (int)(now - d.DateOfLastWindowsUpdate.Value.ToUniversalTime()).TotalDays
                    : null,
                LocationName = d.LocationName,
                OrganizationName = d.OrganizationName,
                IsOnline = d.Online,
                OrgItemId = d.OrgItemId,
                PackageId = d.PackageId,
                ScreenConnectId = d.ScreenConnectId,
                ScreenConnectIntegration = d.ScreenConnectIntegration,
            };
        }

        /// <summary>
        /// Only the three Feature members map to a specific UI status; null or any other server
        /// value becomes Unknown. The same helper maps both the feature and the quality status of a
        /// device.
        /// </summary>
        private static WudStatus MapStatus(WindowsUpdateDashboardStatus? status)
        {
            return status switch
            {
                WindowsUpdateDashboardStatus.FeatureCritical => WudStatus.Critical,
                WindowsUpdateDashboardStatus.FeatureExposed => WudStatus.Exposed,
                WindowsUpdateDashboardStatus.FeatureCurrent => WudStatus.Current,
                _ => WudStatus.Unknown
            };
        }
    }
}
