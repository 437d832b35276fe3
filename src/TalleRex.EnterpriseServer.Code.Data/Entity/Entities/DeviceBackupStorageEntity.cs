/*
 * Maps one backup storage entry per device, keyed by DeviceId and a Guid Id, with its file path,
 * timestamps, version, sizes, ratios and a type code. It links to its device and, optionally, to a
 * job. It also collects the copy restore point rows that reference it through DeviceId and
 * StorageId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [PrimaryKey("DeviceId", "Id")]
    [Index("CreationTime", Name = "Idx_DeviceBackupStorage_CreationTime")]
    [Index("DeviceId", "JobId", Name = "Idx_DeviceBackupStorage_JobId")]
    [Table("DeviceBackupStorage")]
    public class DeviceBackupStorageEntity
    {
        public DeviceBackupStorageEntity()
        {
            DeviceBackupReportObjectCopyRestorePoint = new List<DeviceBackupReportObjectCopyRestorePointEntity>();
        }

        [Key]
        public int DeviceId { get; set; }
        [Key]
        public Guid Id { get; set; }
        /// <summary>
        /// JobId is nullable, so the (DeviceId, JobId) foreign key is optional. With a null JobId
        /// the row has no DeviceBackupJob and can still be saved.
        /// </summary>
        public Guid? JobId { get; set; }
        /// <summary>
        /// StringLength sets the column size. EF Core does not check it before saving, so the
        /// database rejects a longer path.
        /// </summary>
        [StringLength(1000)]
        public string FilePath { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime ModificationTime { get; set; }
        public int Version { get; set; }
        public long BackupSize { get; set; }
        public long DataSize { get; set; }
        public int DedupRatio { get; set; }
        public int CompressRatio { get; set; }
        public int Type { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupStorage")]
        public virtual DeviceEntity Device { get; set; }
        [ForeignKey("DeviceId, JobId")]
        [InverseProperty("DeviceBackupStorage")]
        public virtual DeviceBackupJobEntity DeviceBackupJob { get; set; }
        [InverseProperty("DeviceBackupStorage")]
        public virtual ICollection<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
    }
}
