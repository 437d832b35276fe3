/*
 * Carries the aggregate results of a Dex dashboard query: a total plus counts for the healthy,
 * caution, degraded, critical and no-score groups, a count per reason factor, ranking rows of
 * groups with device counts and average scores, and the location choices for filtering.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard
{
    public class DexAggregatesUi
    {
        public int Total { get; set; }
        public int Healthy { get; set; }
        public int Caution { get; set; }
        public int Degraded { get; set; }
        public int Critical { get; set; }
        public int NoScore { get; set; }

        /// <summary>
        /// Both arrays, like LocationOptions, start empty rather than null, so a result with no
        /// data can still be looped over.
        /// </summary>
        public DexFactorCountUi[] FactorCounts { get; set; } = Array.Empty<DexFactorCountUi>();
        public DexRankingRowUi[] Ranking { get; set; } = Array.Empty<DexRankingRowUi>();

        public string[] LocationOptions { get; set; } = Array.Empty<string>();
        public bool HasMultipleLocations { get; set; }
    }

    public class DexFactorCountUi
    {
        public DexReasonUi Factor { get; set; }
        public int Count { get; set; }
    }

    public class DexRankingRowUi
    {
        public int OrgItemId { get; set; }
        public string GroupName { get; set; } = string.Empty;
        public int DeviceCount { get; set; }
        /// <summary>
        /// Nullable, so a missing average stays distinct from an average of 0.
        /// </summary>
        public double? AvgDexScoreOverall { get; set; }
    }
}
