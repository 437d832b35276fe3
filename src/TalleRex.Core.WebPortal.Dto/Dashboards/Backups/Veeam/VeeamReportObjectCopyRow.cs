/*
 * One backup copy row for a device: result text, the valid restore point count as text, job state,
 * the last backup date and four separate OK flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamReportObjectCopyRow
    {
        public int DeviceId { get; set; }
        
        public int Id { get; set; }
        
        public string ResultStr { get; set; }

        public string ValidRestorePointsCountStr { get; set; }
    
        public string JobName { get; set; }
    
        public bool JobIsRunning { get; set; }
    
        public bool JobEnabled { get; set; }
        public DateTime? LastBackupDate { get; set; }
        /// <summary>
        /// Each OK flag is set on its own; none is derived here from LastBackupDate or the count
        /// string.
        /// </summary>
        public bool FullBackupIsOk { get; set; }
        public bool LastBackupIsOk { get; set; }
        public bool LastBackupDateIsOk { get; set; }
        public bool RestorePointsCountIsOk { get; set; }
        public string LastJobSessionReason { get; set; }
    }
}
