/*
 * SQL backup details for one item: location, last backup time, retention, earliest restore date, a
 * list of backups, a status enum and a replica flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class SqlPropertiesUi
    {
        public string Location { get; set; }

        public DateTime? LastBackupTime { get; set; }

        public int? RetentionDays { get; set; }

        public DateTime? EarliestRestoreDate { get; set; }

        /// <summary>
        /// Has no initializer, so it is null, not empty, until assigned.
        /// </summary>
        public SqlBackupUi[] Backups { get; set; }

        public SqlBackupStatusUi Status { get; set; }
    
        public bool IsReplica { get; set; }
    }
}
