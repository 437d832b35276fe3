/*
 * Holds per-device details behind a Veeam backup metric: an optional company name, the device's
 * integer id, Guid and name, organization item and package ids, last heartbeat and connect status,
 * ScreenConnect flag and id, an optional license expiry, and text for the last connect message and
 * for low-space reasons.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamBackupMetricDetails
    {
        public string? CompanyName { get; set; }
        public DateTime LastHeartbeat { get; set; }
        public int DeviceId { get; set; }
        public Guid DeviceGuid { get; set; }
        public int OrgItemId { get; set; }
        public int PackageId { get; set; }
        public string DeviceName { get; set; }
        public bool ScreenConnectIntegrationEnabled { get; set; }
        public string ScreenConnectId { get; set; }
        public DeviceConnectStatusUi DeviceConnectStatus { get; set; }
        public DateTime? VeeamLicenseExpirationDate { get; set; }
        public string VeeamLastConnectMessage { get; set; }
        public string LowSpaceReasons { get; set; }
    }
}
