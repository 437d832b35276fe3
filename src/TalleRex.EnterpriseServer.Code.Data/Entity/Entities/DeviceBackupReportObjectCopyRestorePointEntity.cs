/*
 * Maps one restore point as seen under one report object copy, with one row per device, copy and
 * restore point. The row has five links, and each link's foreign key is DeviceId plus one id, so
 * every linked row must belong to the same device. The columns from StorageId to
 * IsRecheckCorrupted repeat those of DeviceBackupRestorePointEntity and are stored on each row.
 * Nothing here keeps them equal to the restore point this row references.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The composite key allows one row per restore point per copy. Most indexes start with
    /// DeviceId, so they serve per-device lookups by copy, job, object, restore point or storage.
    /// The CreationTime index spans all devices.
    /// </summary>
    [PrimaryKey("DeviceId", "CopyId", "RestorePointId")]
    [Index("DeviceId", "CopyId", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_CopyId")]
    [Index("CreationTime", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_CreationTime")]
    [Index("DeviceId", "JobId", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_JobId")]
    [Index("DeviceId", "ObjectId", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_ObjectId")]
    [Index("DeviceId", "RestorePointId", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_RestorePointId")]
    [Index("DeviceId", "StorageId", Name = "Idx_DeviceBackupReportObjectCopyRestorePoint_StorageId")]
    [Table("DeviceBackupReportObjectCopyRestorePoint")]
    public class DeviceBackupReportObjectCopyRestorePointEntity
    {
        [Key]
        public int DeviceId { get; set; }
        [Key]
        public int CopyId { get; set; }
        [Key]
        public Guid RestorePointId { get; set; }
        public Guid StorageId { get; set; }
        public Guid JobId { get; set; }
        public Guid ObjectId { get; set; }
        public bool IsCorrupted { get; set; }
        public bool IsConsistent { get; set; }
        public int State { get; set; }
        public int Type { get; set; }
        public int Alg { get; set; }
        /// <summary>
        /// The SQL Server datetime type rounds to about 3 ms and does not keep DateTime.Kind, so
        /// values read back can differ slightly and have an unspecified kind.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        public long ApproxSize { get; set; }
        public bool IsRecheckCorrupted { get; set; }

        /// <summary>
        /// JobId, ObjectId and StorageId are non-nullable, so these links are required and saving
        /// needs matching parent rows for the same device.
        /// </summary>
        [ForeignKey("DeviceId, JobId")]
        [InverseProperty("DeviceBackupReportObjectCopyRestorePoint")]
        public virtual DeviceBackupJobEntity DeviceBackupJob { get; set; }
        [ForeignKey("DeviceId, ObjectId")]
        [InverseProperty("DeviceBackupReportObjectCopyRestorePoint")]
        public virtual DeviceBackupObjectEntity DeviceBackupObject { get; set; }
        [ForeignKey("DeviceId, CopyId")]
        [InverseProperty("DeviceBackupReportObjectCopyRestorePoint")]
        public virtual DeviceBackupReportObjectCopyEntity DeviceBackupReportObjectCopy { get; set; }
        [ForeignKey("DeviceId, RestorePointId")]
        [InverseProperty("DeviceBackupReportObjectCopyRestorePoint")]
        public virtual DeviceBackupRestorePointEntity DeviceBackupRestorePoint { get; set; }
        [ForeignKey("DeviceId, StorageId")]
        [InverseProperty("DeviceBackupReportObjectCopyRestorePoint")]
        public virtual DeviceBackupStorageEntity DeviceBackupStorage { get; set; }
    }
}
