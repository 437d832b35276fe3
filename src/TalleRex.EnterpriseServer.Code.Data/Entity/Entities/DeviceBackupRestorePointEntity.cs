/*
 * Maps one backup restore point per device, keyed by DeviceId and a Guid Id. It is tied to its
 * device, job and backup object through foreign keys that all reuse DeviceId. Copy restore point
 * rows refer back to it through DeviceId and RestorePointId and appear in its collection.
 * StorageId is stored and indexed but has no navigation in this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// Every index here leads with DeviceId, so filters by job, object, storage or creation time
    /// can use an index only when the device is also given.
    /// </summary>
    [PrimaryKey("DeviceId", "Id")]
    [Index("DeviceId", "ObjectId", Name = "IX_DeviceBackupRestorePoint_DeviceId_ObjectId")]
    [Index("DeviceId", "CreationTime", Name = "Idx_DeviceBackupRestorePoint_CreationTime")]
    [Index("DeviceId", "JobId", Name = "Idx_DeviceBackupRestorePoint_JobId")]
    [Index("DeviceId", "ObjectId", Name = "Idx_DeviceBackupRestorePoint_ObjectId")]
    [Index("DeviceId", "StorageId", Name = "Idx_DeviceBackupRestorePoint_StorageId")]
    [Table("DeviceBackupRestorePoint")]
    public class DeviceBackupRestorePointEntity
    {
        public DeviceBackupRestorePointEntity()
        {
            DeviceBackupReportObjectCopyRestorePoint = new List<DeviceBackupReportObjectCopyRestorePointEntity>();
        }

        [Key]
        public int DeviceId { get; set; }
        [Key]
        public Guid Id { get; set; }
        public Guid StorageId { get; set; }
        public Guid JobId { get; set; }
        public Guid ObjectId { get; set; }
        public bool IsCorrupted { get; set; }
        public bool IsConsistent { get; set; }
        public int State { get; set; }
        public int Type { get; set; }
        public int Alg { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        public long ApproxSize { get; set; }
        public bool IsRecheckCorrupted { get; set; }
        /// <summary>
        /// CreatedAt is required, while DeletedAt stays null until set. Setting DeletedAt does not
        /// remove the row, so queries that must skip such rows have to filter on it.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedAt { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DeletedAt { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupRestorePoint")]
        public virtual DeviceEntity Device { get; set; }
        [ForeignKey("DeviceId, JobId")]
        [InverseProperty("DeviceBackupRestorePoint")]
        public virtual DeviceBackupJobEntity DeviceBackupJob { get; set; }
        [ForeignKey("DeviceId, ObjectId")]
        [InverseProperty("DeviceBackupRestorePoint")]
        public virtual DeviceBackupObjectEntity DeviceBackupObject { get; set; }
        /// <summary>
        /// Starts empty in the constructor, so new entities never hold a null collection.
        /// </summary>
        [InverseProperty("DeviceBackupRestorePoint")]
        public virtual ICollection<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
    }
}
