/*
 * Maps one diagnostic bundle request for a device through its whole life. It records what
 * triggered it, dispatch attempts, collection and completion times, progress, blob location,
 * content hash, digest, expiry and download token state. Each bundle has a unique BundleGuid
 * besides its integer Id. TicketId and the device and org ids are plain integers with no declared
 * relationship. The Status and ExpiresAtUtc index serves filtering by status and expiry together.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The unique index rejects a second row with the same BundleGuid at save time, so each bundle
    /// needs a new Guid.
    /// </summary>
    [Index("BundleGuid", Name = "IDX_DeviceDiagnosticBundles_BundleGuid", IsUnique = true)]
    [Index("DeviceId", "RequestedAtUtc", Name = "IDX_DeviceDiagnosticBundles_DeviceId_RequestedAtUtc")]
    [Index("Status", "ExpiresAtUtc", Name = "IDX_DeviceDiagnosticBundles_Status_ExpiresAtUtc")]
    [Table("DeviceDiagnosticBundles")]
    public class DeviceDiagnosticBundlesEntity
    {
        [Key]
        public int Id { get; set; }
        public Guid BundleGuid { get; set; }
        public int DeviceId { get; set; }
        public int? OrgItemId { get; set; }
        public byte Profile { get; set; }
        public byte Status { get; set; }
        public byte TriggerSource { get; set; }
        public string TriggerReason { get; set; }
        public int? RequestedByUserId { get; set; }
        [StringLength(320)]
        public string RequestedByEmail { get; set; }
        public bool GenerateDiagnosis { get; set; }
        [StringLength(1000)]
        public string Complaint { get; set; }
        public int? TicketId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? FindingSignaturesWrittenAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? NotifiedAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DispatchedAtUtc { get; set; }
        /// <summary>
        /// DispatchCount is a non-nullable int that starts at 0 on new entities. Nothing here ties
        /// it to DispatchedAtUtc, so code that dispatches must raise it itself.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? DispatchExpiresAtUtc { get; set; }
        public int DispatchCount { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime RequestedAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CollectedAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? CompletedAtUtc { get; set; }
        public long? SizeBytes { get; set; }
        /// <summary>
        /// ContentHash is stored as text next to HashAlgorithm, so the algorithm name has to be
        /// read with the hash to compare it.
        /// </summary>
        [StringLength(128)]
        public string ContentHash { get; set; }
        [StringLength(32)]
        public string HashAlgorithm { get; set; }
        [StringLength(256)]
        public string BlobContainer { get; set; }
        [StringLength(512)]
        public string BlobName { get; set; }
        public bool IsPartial { get; set; }
        public string FailedCollectors { get; set; }
        public string DigestJson { get; set; }
        public int? DigestSchemaVersion { get; set; }
        /// <summary>
        /// As a byte, ProgressPercent can hold 0 to 255, and nothing here limits it to 100.
        /// </summary>
        public byte? ProgressPercent { get; set; }
        [StringLength(200)]
        public string ProgressStage { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ProgressAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ExpiresAtUtc { get; set; }
        public Guid? DownloadTokenGuid { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DownloadTokenCreatedAtUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? DownloadTokenExpiresAtUtc { get; set; }
        [StringLength(512)]
        public string DownloadPincode { get; set; }
        [StringLength(300)]
        public string DownloadSentTo { get; set; }
        /// <summary>
        /// DownloadCount is non-nullable and starts at 0, while LastDownloadedAtUtc stays null
        /// until it is set.
        /// </summary>
        public int DownloadCount { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastDownloadedAtUtc { get; set; }
    }
}
