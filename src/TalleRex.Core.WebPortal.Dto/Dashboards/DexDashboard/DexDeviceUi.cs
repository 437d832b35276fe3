/*
 * Describes one device on the Dex dashboard: id, Guid and name, online flag, OS caption,
 * organization, location and current user, an optional overall score, band and top issue factor
 * with text, a rollup issue, and ScreenConnect id and integration flag.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard
{
    public class DexDeviceUi
    {
        public int DeviceId { get; set; }
        public Guid Guid { get; set; }
        /// <summary>
        /// Name and OsCaption start as empty strings, so they are not null on a new instance.
        /// </summary>
        public string Name { get; set; } = "";
        public bool Online { get; set; }
        public string OsCaption { get; set; } = "";
        public string? OrganizationName { get; set; }
        public int OrgItemId { get; set; }
        public int PackageId { get; set; }
        public string? LocationName { get; set; }
        public string? CurrentUser { get; set; }
        public int? DexScoreOverall { get; set; }
        public DexBandUi? DexBand { get; set; }
        public DexReasonUi? TopIssueFactor { get; set; }
        public string? TopIssueText { get; set; }
        public DexRollupIssueUi? RollupIssue { get; set; }
        public string? ScreenConnectId { get; set; }
        public bool ScreenConnectIntegration { get; set; }
    }
}
