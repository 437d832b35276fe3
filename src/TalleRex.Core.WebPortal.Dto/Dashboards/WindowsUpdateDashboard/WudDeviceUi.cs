/*
 * Describes one device on the Windows Update dashboard: id, optional Guid and name, OS caption,
 * display version and build number, feature and quality statuses, last update time and days since
 * it, location, organization, online flag, and ScreenConnect fields.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard
{
    public class WudDeviceUi
    {
        public int DeviceId { get; set; }
        public Guid? DeviceGuid { get; set; }
        public string Name { get; set; } = "";
        public string OsCaption { get; set; } = "";
        public string? OsDisplayVersion { get; set; }
        public string OsBuildNumber { get; set; } = "";

        public WudStatus FeatureStatus { get; set; }
        public WudStatus QualityStatus { get; set; }

        public DateTime? LastWindowsUpdate { get; set; }
        /// <summary>
        /// Kept apart from LastWindowsUpdate; nothing here derives one from the other, and either
        /// may be null.
        /// </summary>
        public int? DaysSinceUpdate { get; set; }

        public string? LocationName { get; set; }
        public string? OrganizationName { get; set; }

        public bool IsOnline { get; set; }

        public int OrgItemId { get; set; }
        public int PackageId { get; set; }

        public string? ScreenConnectId { get; set; }
        public bool ScreenConnectIntegration { get; set; }
    }
}
