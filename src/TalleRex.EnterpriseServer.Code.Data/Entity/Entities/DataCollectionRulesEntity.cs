/*
 * Maps a data collection rule row for an organization item and a workspace: boolean switches
 * choosing which event and performance data to include, the security event text and a sampling
 * interval.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DataCollectionRules")]
    public class DataCollectionRulesEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// OrgItemId and WorkspaceId are plain ints with no navigation, so EF enforces no
        /// relationship for them.
        /// </summary>
        public int OrgItemId { get; set; }
        public int WorkspaceId { get; set; }
        public bool SecurityEventsEnabled { get; set; }
        /// <summary>
        /// Has no StringLength, so by EF Core convention it maps to nvarchar(max) on SQL Server.
        /// </summary>
        public string SecurityEvents { get; set; }
        public bool IncludePerfomanceCounters { get; set; }
        public bool IncludeSystemEvents { get; set; }
        public bool IncludeApplicationEvents { get; set; }
        public bool IncludeCustomEvents { get; set; }
        public bool IncludeProcessorTime { get; set; }
        public bool IncludeCommitedBytes { get; set; }
        public bool IncludeAvgDiskQueueLength { get; set; }
        public int SamplingFrequencyInSeconds { get; set; }
        public bool IncludeFreeMegabytes { get; set; }
    }
}
