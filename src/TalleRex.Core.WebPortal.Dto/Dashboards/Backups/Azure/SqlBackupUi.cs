/*
 * One SQL backup with an id, a name, and backup and expiration times that stay at
 * DateTime.MinValue when unassigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class SqlBackupUi
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public DateTime BackupTime { get; set; }
    
        public DateTime BackupExpirationTime { get; set; }
    }
}
