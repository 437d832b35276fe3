/*
 * Describes a Veeam backup job as plain settable properties: identity, name and description,
 * deleted and enabled flags, the latest result as an integer with its reason text, an integer
 * type, and an optional creation date and version.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class BackupJobUi
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public int LatestResult { get; set; }
        public string Description { get; set; }
        public DateTime? CreationDate { get; set; }
        public long? Version { get; set; }
        public int Type { get; set; }
        public bool Enabled { get; set; }
        public string LatestResultReason { get; set; }
    }
}
