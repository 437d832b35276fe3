/*
 * Maps the report row for one backup object on one device, keyed by DeviceId and Id. It links to
 * the device, to the backup object through DeviceId plus ObjectId, and to its report object
 * copies. It holds four Min/Max integer settings, three nullable dates, Result and Category codes,
 * and success, error and warning copy counts as plain columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [PrimaryKey("DeviceId", "Id")]
    [Index("CreationTime", Name = "Idx_DeviceBackupReportObject_CreationTime")]
    [Index("Id", Name = "Idx_DeviceBackupReportObject_Id")]
    [Index("DeviceId", "ObjectId", Name = "Idx_DeviceBackupReportObject_ObjectId")]
    [Table("DeviceBackupReportObject")]
    public class DeviceBackupReportObjectEntity
    {
        /// <summary>
        /// Starts the copy collection empty, so code that adds to a new entity never meets a null
        /// collection.
        /// </summary>
        public DeviceBackupReportObjectEntity()
        {
            DeviceBackupReportObjectCopy = new List<DeviceBackupReportObjectCopyEntity>();
        }

        [Key]
        public int Id { get; set; }
        [Key]
        public int DeviceId { get; set; }
        public Guid ObjectId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        public int MinValidCopyCount { get; set; }
        public int MaxLastSeenDaysCount { get; set; }
        public int MinRestorePointsCount { get; set; }
        public int MinRpoDaysAllowed { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastBackupSyncDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSeenDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastBackupDate { get; set; }
        public int Result { get; set; }
        public int Category { get; set; }
        /// <summary>
        /// These counts are stored values. Nothing in this class derives them from
        /// DeviceBackupReportObjectCopy, so any code that changes the copies has to update the
        /// counts as well.
        /// </summary>
        public int SuccessCopiesCount { get; set; }
        public int ErrorCopiesCount { get; set; }
        public int WarningCopiesCount { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupReportObject")]
        public virtual DeviceEntity Device { get; set; }
        [ForeignKey("DeviceId, ObjectId")]
        [InverseProperty("DeviceBackupReportObject")]
        public virtual DeviceBackupObjectEntity DeviceBackupObject { get; set; }
        [InverseProperty("DeviceBackupReportObject")]
        public virtual ICollection<DeviceBackupReportObjectCopyEntity> DeviceBackupReportObjectCopy { get; set; }
    }
}
