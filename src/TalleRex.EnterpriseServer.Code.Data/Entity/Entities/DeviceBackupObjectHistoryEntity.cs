/*
 * Maps a history entry for one backup object of a device, keyed by DeviceId plus an int Id, with
 * its time, notes, optional reason and status codes and an archived flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceBackupObjectHistory")]
    [Microsoft.EntityFrameworkCore.PrimaryKey(nameof(DeviceId), nameof(Id))]
    [Index(nameof(CreationTime), Name = "Idx_DeviceBackupObjectHistory_CreationTime")]
    [Index(nameof(Id), Name = "Idx_DeviceBackupObjectHistory_Id")]
    [Index(nameof(DeviceId), nameof(ObjectId), Name = "Idx_DeviceBackupObjectHistory_ObjectId")]
    public class DeviceBackupObjectHistoryEntity
    {
        [Key]
        public int DeviceId { get; set; }
        [Key]
        public int Id { get; set; }
        public Guid ObjectId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        [StringLength(2000)]
        public string Notes { get; set; }
        public int? ReasonCode { get; set; }
        public int? StatusCode { get; set; }
        public bool IsArchived { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupObjectHistory")]
        public virtual DeviceEntity Device { get; set; }
        /// <summary>
        /// ObjectId joins with DeviceId to reach the composite key of DeviceBackupObjectEntity, so
        /// history can only point at an object on the same device.
        /// </summary>
        [ForeignKey("DeviceId, ObjectId")]
        [InverseProperty("DeviceBackupObjectHistory")]
        public virtual DeviceBackupObjectEntity DeviceBackupObject { get; set; }
    }
}
