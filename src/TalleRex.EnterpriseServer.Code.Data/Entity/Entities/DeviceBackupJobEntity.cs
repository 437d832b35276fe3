/*
 * Maps a backup job of a device, keyed by DeviceId plus the job Guid, with its name, deleted and
 * running flags, last result, type and version. Sessions, report object copies, restore points,
 * copy restore points and storage rows hang off the job, each pairing back through a
 * DeviceBackupJob navigation. Sessions and report object copies refer to the job by their own
 * DeviceId, so a job only owns those rows for its own device.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceBackupJob")]
    [Microsoft.EntityFrameworkCore.PrimaryKey(nameof(DeviceId), nameof(Id))]
    public class DeviceBackupJobEntity
    {
        public DeviceBackupJobEntity()
        {
            // All five collections start empty so children can be added to a new job without null
            // checks.
            DeviceBackupJobSession = new List<DeviceBackupJobSessionEntity>();
            DeviceBackupReportObjectCopy = new List<DeviceBackupReportObjectCopyEntity>();
            DeviceBackupReportObjectCopyRestorePoint = new List<DeviceBackupReportObjectCopyRestorePointEntity>();
            DeviceBackupRestorePoint = new List<DeviceBackupRestorePointEntity>();
            DeviceBackupStorage = new List<DeviceBackupStorageEntity>();
        }

        [Key]
        public int DeviceId { get; set; }
        [Key]
        public Guid Id { get; set; }
        [StringLength(255)]
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public int? LatestResult { get; set; }
        [StringLength(1024)]
        public string Description { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CreationDate { get; set; }
        public long? Version { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Required on a nullable bool makes the column non-nullable, so a job with Enabled left
        /// null cannot be saved.
        /// </summary>
        [Required]
        public bool? Enabled { get; set; }
        public bool? IsRunning { get; set; }

        /// <summary>
        /// DeviceId doubles as part of the key and as the foreign key to DeviceEntity.
        /// </summary>
        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupJob")]
        public virtual DeviceEntity Device { get; set; }
        [InverseProperty("DeviceBackupJob")]
        public virtual ICollection<DeviceBackupJobSessionEntity> DeviceBackupJobSession { get; set; }
        [InverseProperty("DeviceBackupJob")]
        public virtual ICollection<DeviceBackupReportObjectCopyEntity> DeviceBackupReportObjectCopy { get; set; }
        [InverseProperty("DeviceBackupJob")]
        public virtual ICollection<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
        [InverseProperty("DeviceBackupJob")]
        public virtual ICollection<DeviceBackupRestorePointEntity> DeviceBackupRestorePoint { get; set; }
        [InverseProperty("DeviceBackupJob")]
        public virtual ICollection<DeviceBackupStorageEntity> DeviceBackupStorage { get; set; }
    }
}
