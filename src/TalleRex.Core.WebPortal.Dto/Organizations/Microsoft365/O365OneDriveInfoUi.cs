/*
 * Holds OneDrive storage quota and usage as doubles, with optional retention days.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class O365OneDriveInfoUi
    {
        public double OneDriveStorageQuota { get; set; }
        public double OneDriveStorageUsage { get; set; }
        /// <summary>
        /// Nullable so "not set" is kept apart from zero days.
        /// </summary>
        public int? OneDriveRetentionDays { get; set; }
    }
}
