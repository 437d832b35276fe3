/*
 * Maps one diagnostic analysis run for a bundle and device. It stores status and trigger codes,
 * the requester, request and completion times, model and prompt version, and JSON results with
 * token counts and duration. BundleId and DeviceId are plain integers with no declared
 * relationship. The two indexes serve lookups by bundle or by device, ordered by RequestedAtUtc.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("BundleId", "RequestedAtUtc", Name = "IDX_DeviceDiagnosticAnalyses_BundleId_RequestedAtUtc")]
    [Index("DeviceId", "RequestedAtUtc", Name = "IDX_DeviceDiagnosticAnalyses_DeviceId_RequestedAtUtc")]
    [Table("DeviceDiagnosticAnalyses")]
    public class DeviceDiagnosticAnalysesEntity
    {
        [Key]
        public int Id { get; set; }
        public int BundleId { get; set; }
        public int DeviceId { get; set; }
        public int? OrgItemId { get; set; }
        /// <summary>
        /// byte properties map to tinyint, so the Status and TriggerSource codes range from 0 to
        /// 255.
        /// </summary>
        public byte Status { get; set; }
        public byte TriggerSource { get; set; }
        public int? RequestedByUserId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime RequestedAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CompletedAtUtc { get; set; }
        [StringLength(200)]
        public string ModelName { get; set; }
        [StringLength(64)]
        public string PromptVersion { get; set; }
        public int? ResultSchemaVersion { get; set; }
        /// <summary>
        /// Strings without StringLength map to unbounded columns, so these JSON texts have no size
        /// limit here.
        /// </summary>
        public string ResultJson { get; set; }
        public string FailureReason { get; set; }
        public string PseudonymMapJson { get; set; }
        public int? InputTokens { get; set; }
        public int? OutputTokens { get; set; }
        public int? DurationMs { get; set; }
        public string TimelineJson { get; set; }
        public string FindingsJson { get; set; }
    }
}
