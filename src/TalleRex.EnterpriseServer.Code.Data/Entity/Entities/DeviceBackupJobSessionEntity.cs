/*
 * Maps one run of a backup job on a device, keyed by DeviceId and the session Guid, with start and
 * end times, result, progress, an XML log and reason text; indexes serve time-based and per-job
 * queries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceBackupJobSession")]
    [Microsoft.EntityFrameworkCore.PrimaryKey(nameof(DeviceId), nameof(Id))]
    [Index(nameof(DeviceId), nameof(CreationTime), Name = "IX_DeviceBackupJobSession_DeviceId_CreationTime")]
    [Index(nameof(CreationTime), Name = "Idx_DeviceBackupJobSession_CreationTime")]
    [Index(nameof(DeviceId), nameof(JobId), Name = "Idx_DeviceBackupJobSession_JobId")]
    public class DeviceBackupJobSessionEntity
    {
        public DeviceBackupJobSessionEntity()
        {
            DeviceBackupReportObjectCopy = new List<DeviceBackupReportObjectCopyEntity>();
        }

        [Key]
        public int DeviceId { get; set; }
        [Key]
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable, so a session may exist without a job, in which case the composite link below
        /// has no principal.
        /// </summary>
        public Guid? JobId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreationTime { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime EndTime { get; set; }
        public int Result { get; set; }
        public int Progress { get; set; }
        /// <summary>
        /// Stored in the xml column type, so SQL Server requires the text to be well-formed XML.
        /// </summary>
        [Column(TypeName = "xml")]
        public string LogXml { get; set; }
        [Column(TypeName = "ntext")]
        public string Reason { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceBackupJobSession")]
        public virtual DeviceEntity Device { get; set; }
        /// <summary>
        /// The composite key matches the DeviceBackupJobEntity key in order, DeviceId then Id, so a
        /// session can only belong to a job on the same device.
        /// </summary>
        [ForeignKey("DeviceId, JobId")]
        [InverseProperty("DeviceBackupJobSession")]
        public virtual DeviceBackupJobEntity DeviceBackupJob { get; set; }
        /// <summary>
        /// Report object copies point here through DeviceId plus their LastSessionId.
        /// </summary>
        [InverseProperty("DeviceBackupJobSession")]
        public virtual ICollection<DeviceBackupReportObjectCopyEntity> DeviceBackupReportObjectCopy { get; set; }
    }
}
