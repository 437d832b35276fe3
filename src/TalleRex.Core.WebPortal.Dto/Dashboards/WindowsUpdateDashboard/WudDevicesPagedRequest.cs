/*
 * Requests one page of Windows Update dashboard devices: organization and user, page index and
 * size, sort key, name search, OS and location filter lists, an optional status filter and the two
 * quality thresholds.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard
{
    public class WudDevicesPagedRequest
    {
        public int OrgItemId { get; set; }
        public int UserId { get; set; }

        public int PageIndex { get; set; }
        /// <summary>
        /// Defaults to 25 rows; PageIndex starts at 0.
        /// </summary>
        public int PageSize { get; set; } = 25;
        public string? OrderBy { get; set; }

        public string? NameSearch { get; set; }

        public string[] OsTypes { get; set; } = Array.Empty<string>();
        public string[] OsEditions { get; set; } = Array.Empty<string>();
        public string[] OsDisplayVersions { get; set; } = Array.Empty<string>();
        public string[] Locations { get; set; } = Array.Empty<string>();

        public WudStatus? StatusFilter { get; set; }

        /// <summary>
        /// Same defaults as WudAggregatesRequest, 7 and 15 days, so counts and the device page use
        /// matching limits when callers leave them unset.
        /// </summary>
        public int QualityCurrentMaxDays { get; set; } = WudQualityThresholdsUi.CurrentMaxDaysDefault;
        public int QualityExposedMaxDays { get; set; } = WudQualityThresholdsUi.ExposedMaxDaysDefault;
    }
}
