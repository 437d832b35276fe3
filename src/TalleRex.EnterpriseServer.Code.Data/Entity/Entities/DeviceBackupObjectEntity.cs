/*
 * Maps a backed-up object of a device, keyed by DeviceId plus the object Guid, with its name,
 * archive flag, deletion time, last seen date and optional limits for last-seen days, restore
 * points and copies. History entries, report objects, restore points and copy restore points
 * attach to it, each pairing back through a DeviceBackupObject navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceBackupObject")]
    [Microsoft.EntityFrameworkCore.PrimaryKey(nameof(DeviceId), nameof(Id))]
    public class DeviceBackupObjectEntity
    {
        public DeviceBackupObjectEntity()
        {
            // Collections start empty so a new object can take child rows before it is saved.
            DeviceBackupObjectHistory = new List<DeviceBackupObjectHistoryEntity>();
            DeviceBackupReportObject = new List<DeviceBackupReportObjectEntity>();
            DeviceBackupReportObjectCopyRestorePoint = new List<DeviceBackupReportObjectCopyRestorePointEntity>();
            DeviceBackupRestorePoint = new List<DeviceBackupRestorePointEntity>();
        }

        [Key]
        public int DeviceId { get; set; }
        [Key]
        public Guid Id { get; set; }
        [StringLength(2000)]
        public string ObjectName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DeletedAt { get; set; }
        public bool IsArchived { get; set; }
        /// <summary>
        /// MaxLastSeenDaysCount and MinRestorePointsCount are nullable here but plain int on
        /// DeviceBackupReportObjectCopyEntity, so moving a value across needs a substitute when it
        /// is null.
        /// </summary>
        public int? MaxLastSeenDaysCount { get; set; }
        public int? MinRestorePointsCount { get; set; }
        public int? MinCopiesCount { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSeenDate { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupObject")]
        public virtual DeviceEntity Device { get; set; }
        [InverseProperty("DeviceBackupObject")]
        public virtual ICollection<DeviceBackupObjectHistoryEntity> DeviceBackupObjectHistory { get; set; }
        [InverseProperty("DeviceBackupObject")]
        public virtual ICollection<DeviceBackupReportObjectEntity> DeviceBackupReportObject { get; set; }
        [InverseProperty("DeviceBackupObject")]
        public virtual ICollection<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
        [InverseProperty("DeviceBackupObject")]
        public virtual ICollection<DeviceBackupRestorePointEntity> DeviceBackupRestorePoint { get; set; }
    }
}
