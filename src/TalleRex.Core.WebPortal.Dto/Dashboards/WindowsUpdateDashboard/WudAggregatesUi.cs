/*
 * Defines the Windows Update dashboard aggregates and the request that produces them. The result
 * counts devices by feature status, by quality status, by an overall status, and by a series of
 * cloud update readiness and transition states, and lists the OS edition, display version and
 * location values offered as filters. The request names the organization, an optional setting and
 * the user, narrows by a name search and by OS type, edition, display version and location lists,
 * and carries the two quality thresholds in days.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard
{
    public class WudAggregatesUi
    {
        public int TotalDevices { get; set; }

        /// <summary>
        /// Feature, quality and overall counts each use the same Current, Exposed, Critical and
        /// Unknown split; nothing here enforces that a group adds up to TotalDevices.
        /// </summary>
        public int FeatureCurrent { get; set; }
        public int FeatureExposed { get; set; }
        public int FeatureCritical { get; set; }
        public int FeatureUnknown { get; set; }

        public int QualityCurrent { get; set; }
        public int QualityExposed { get; set; }
        public int QualityCritical { get; set; }
        public int QualityUnknown { get; set; }

        public int OverallCritical { get; set; }
        public int OverallExposed { get; set; }
        public int OverallCurrent { get; set; }
        public int OverallUnknown { get; set; }

        public int CloudUpdateNotEvaluated { get; set; }
        public int CloudUpdateNotReady { get; set; }
        public int CloudUpdateReadyForWufb { get; set; }
        public int CloudUpdateReadyForWufbAndAutopatch { get; set; }
        public int CloudUpdateNotEntraJoined { get; set; }
        public int CloudUpdateNotIntuneEnrolled { get; set; }
        public int CloudUpdateUnsupportedOsBuild { get; set; }
        public int CloudUpdateGpoManaged { get; set; }
        public int CloudUpdateNoQualifyingLicense { get; set; }
        public int CloudUpdateNoResolvableUser { get; set; }
        public int CloudUpdateTransitionPending { get; set; }
        public int CloudUpdateTransitionCompleted { get; set; }
        public int CloudUpdateTransitionError { get; set; }

        /// <summary>
        /// Option arrays start empty rather than null, so a result with no devices still yields
        /// loopable lists.
        /// </summary>
        public string[] OsEditionOptions { get; set; } = Array.Empty<string>();
        public string[] OsDisplayVersionOptions { get; set; } = Array.Empty<string>();
        public string[] LocationOptions { get; set; } = Array.Empty<string>();
    }

    public class WudAggregatesRequest
    {
        public int OrgItemId { get; set; }
        public int? SettingId { get; set; }
        public int UserId { get; set; }

        public string? NameSearch { get; set; }

        /// <summary>
        /// Filter arrays start empty rather than null, so unset filters can be looped over without
        /// a null check.
        /// </summary>
        public string[] OsTypes { get; set; } = Array.Empty<string>();
        public string[] OsEditions { get; set; } = Array.Empty<string>();
        public string[] OsDisplayVersions { get; set; } = Array.Empty<string>();
        public string[] Locations { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Both thresholds default to the WudQualityThresholdsUi constants, 7 and 15 days, so a
        /// request that leaves them unset uses the same limits as a new thresholds object; nothing
        /// here checks that the current limit stays below the exposed one.
        /// </summary>
        public int QualityCurrentMaxDays { get; set; } = WudQualityThresholdsUi.CurrentMaxDaysDefault;
        public int QualityExposedMaxDays { get; set; } = WudQualityThresholdsUi.ExposedMaxDaysDefault;
    }
}
