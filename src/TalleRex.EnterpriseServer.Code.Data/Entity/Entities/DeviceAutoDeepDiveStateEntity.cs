/*
 * Maps per-device state keyed by DeviceId: one pending entry with its start time and prior band,
 * the last firing with its band and reason, and the last decision with its time and reason; every
 * field but the key is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeviceAutoDeepDiveState")]
    public class DeviceAutoDeepDiveStateEntity
    {
        /// <summary>
        /// DeviceId is the key but has no navigation, so the table holds at most one row per device
        /// without a declared link to DeviceEntity.
        /// </summary>
        [Key]
        public int DeviceId { get; set; }

        public byte? PendingBand { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? PendingSinceUtc { get; set; }

        public byte? PendingFromBand { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? LastFiredUtc { get; set; }

        public byte? LastFiredBand { get; set; }

        [StringLength(1000)]
        public string LastFiredReason { get; set; }

        public byte? LastDecision { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime? LastDecisionUtc { get; set; }

        [StringLength(1000)]
        public string LastDecisionReason { get; set; }
    }
}
