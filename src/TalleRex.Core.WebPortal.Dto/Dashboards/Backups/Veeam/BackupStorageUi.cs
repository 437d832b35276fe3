/*
 * Describes a Veeam backup storage entry: its Guid, file path and job Guid, creation and
 * modification times, a version, backup and data sizes as 64-bit values, integer dedup and
 * compress ratios, and an integer type code.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class BackupStorageUi
    {
        public Guid Id { get; set; }
        public string FilePath { get; set; }
        public Guid JobId { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ModificationTime { get; set; }
        public int Version { get; set; }
        public long BackupSize { get; set; }
        public long DataSize { get; set; }
        public int DedupRatio { get; set; }
        public int CompressRatio { get; set; }
        public int Type { get; set; }
    }
}
