/*
 * Maps a log entry for one status change of a device, storing old and new status codes, a source
 * code, a description and the date, with many entries allowed per device.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceAzureAdMigrationLog")]
    [Index(nameof(DeviceId), Name = "IDX_DeviceAzureAdMigrationLog_DeviceId")]
    public class DeviceAzureAdMigrationLogEntity
    {
        [Key]
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public int OldStatus { get; set; }
        public int NewStatus { get; set; }
        public int Source { get; set; }
        /// <summary>
        /// No length limit, so it maps to nvarchar(max).
        /// </summary>
        public string Description { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Pairs with DeviceEntity.DeviceAzureAdMigrationLog.
        /// </summary>
        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceAzureAdMigrationLog")]
        public virtual DeviceEntity Device { get; set; }
    }
}
