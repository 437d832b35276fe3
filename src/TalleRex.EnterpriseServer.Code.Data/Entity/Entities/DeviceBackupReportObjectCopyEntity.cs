/*
 * Maps a per-job copy result for a report object on a device: the last-seen day and restore point
 * limits, the valid restore point count, four pass flags, the last backup date, a result code and
 * the last session. It links to the job, the last session and the report object, each through a
 * composite foreign key that starts with DeviceId, and owns copy restore points that pair back to
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceBackupReportObjectCopy")]
    [Microsoft.EntityFrameworkCore.PrimaryKey(nameof(DeviceId), nameof(Id))]
    [Index(nameof(CreationTime), Name = "Idx_DeviceBackupReportObjectCopy_CreationTime")]
    [Index(nameof(Id), Name = "Idx_DeviceBackupReportObjectCopy_Id")]
    [Index(nameof(DeviceId), nameof(JobId), Name = "Idx_DeviceBackupReportObjectCopy_JobId")]
    [Index(nameof(DeviceId), nameof(LastSessionId), Name = "Idx_DeviceBackupReportObjectCopy_LastSessionId")]
    [Index(nameof(DeviceId), nameof(ReportObjectId), Name = "Idx_DeviceBackupReportObjectCopy_ReportObjectId")]
    public class DeviceBackupReportObjectCopyEntity
    {
        public DeviceBackupReportObjectCopyEntity()
        {
            DeviceBackupReportObjectCopyRestorePoint = new List<DeviceBackupReportObjectCopyRestorePointEntity>();
        }

        [Key]
        public int Id { get; set; }
        [Key]
        public int DeviceId { get; set; }
        public int ReportObjectId { get; set; }
        /// <summary>
        /// JobId is not nullable, so every copy must reference a job, while LastSessionId may be
        /// null to leave the session link empty.
        /// </summary>
        public Guid JobId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        public int MaxLastSeenDaysCount { get; set; }
        public int MinRestorePointsCount { get; set; }
        public int ValidRestorePointsCount { get; set; }
        /// <summary>
        /// Four separate checks are stored; Result is kept in its own column next to them.
        /// </summary>
        public bool LastBackupIsOk { get; set; }
        public bool FullBackupIsOk { get; set; }
        public bool RestorePointsCountIsOk { get; set; }
        public bool LastBackupDateIsOk { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastBackupDate { get; set; }
        public int Result { get; set; }
        public Guid? LastSessionId { get; set; }

        [ForeignKey("DeviceId, JobId")]
        [InverseProperty("DeviceBackupReportObjectCopy")]
        public virtual DeviceBackupJobEntity DeviceBackupJob { get; set; }
        /// <summary>
        /// Sharing DeviceId across all three foreign keys means the job, session and report object
        /// must all belong to the copy's own device.
        /// </summary>
        [ForeignKey("DeviceId, LastSessionId")]
        [InverseProperty("DeviceBackupReportObjectCopy")]
        public virtual DeviceBackupJobSessionEntity DeviceBackupJobSession { get; set; }
        /// <summary>
        /// ReportObjectId pairs with DeviceId and must match the DeviceBackupReportObjectEntity key
        /// in that order.
        /// </summary>
        [ForeignKey("DeviceId, ReportObjectId")]
        [InverseProperty("DeviceBackupReportObjectCopy")]
        public virtual DeviceBackupReportObjectEntity DeviceBackupReportObject { get; set; }
        /// <summary>
        /// Starts empty from the constructor and pairs with the DeviceBackupReportObjectCopy
        /// navigation on each copy restore point.
        /// </summary>
        [InverseProperty("DeviceBackupReportObjectCopy")]
        public virtual ICollection<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
    }
}
