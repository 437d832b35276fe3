/*
 * Tracks a device's connection alert state: when it disconnected, when an alert was sent and when
 * it reconnected.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The unique index allows only one row per DeviceId, so a second insert for the same device
    /// fails and later state has to go into the existing row.
    /// </summary>
    [Index("DeviceId", Name = "UQ_DeviceConnectionAlertState_DeviceId", IsUnique = true)]
    [Table("DeviceConnectionAlertState")]
    public class DeviceConnectionAlertStateEntity
    {
        [Key]
        public int Id { get; set; }
        public int DeviceId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime DisconnectedAt { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? AlertSentAt { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ConnectedAt { get; set; }

        [ForeignKey("DeviceId")]
        [InverseProperty("DeviceConnectionAlertState")]
        public virtual DeviceEntity Device { get; set; }
    }
}
