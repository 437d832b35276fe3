/*
 * Plain data holder for one backup unit; apart from UnitType and the strings, every member is
 * nullable, so absent times and counts stay null.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class Microsoft365BackupPropertiesUi
    {
        public Microsoft365BackupUnitTypeUi UnitType { get; set; }

        public string ProtectionStatus { get; set; }
        
        public DateTime? CreatedDateTime { get; set; }

        public DateTime? LastModifiedDateTime { get; set; }

        public string DirectoryObjectId { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Error is plain text; no other member here flags a failure separately.
        /// </summary>
        public string Error { get; set; }

        public DateTime? LastRestorePointDateTime { get; set; }

        public int? RestorePointCount { get; set; }
    }
}
