/*
 * Separate cloud and disk recovery point stats, plus disk space used and total disk size in bytes,
 * both nullable longs.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class DpmPropertiesUi
    {
        public AzureRecoveryPointStatsUi CloudRecoveryPointStats { get; set; }

        public AzureRecoveryPointStatsUi DiskRecoveryPointStats { get; set; }

        public long? DiskStorageUsedInBytes { get; set; }
    
        public long? TotalDiskStorageSizeInBytes { get; set; }
    }
}
