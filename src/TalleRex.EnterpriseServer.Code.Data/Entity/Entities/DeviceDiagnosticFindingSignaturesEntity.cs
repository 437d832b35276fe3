/*
 * Stores finding signatures collected from a diagnostic bundle: category, signature text,
 * severity, occurrence count, and first and last seen times per device.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The Signature and CollectedAtUtc index serves lookups of one signature over time across
    /// devices. The BundleId index finds the rows of one bundle.
    /// </summary>
    [Index("Signature", "CollectedAtUtc", Name = "IDX_DeviceDiagnosticFindingSignatures_Signature_CollectedAtUtc")]
    [Index("BundleId", Name = "IDX_DeviceDiagnosticFindingSignatures_BundleId")]
    [Table("DeviceDiagnosticFindingSignatures")]
    public class DeviceDiagnosticFindingSignaturesEntity
    {
        [Key]
        public int Id { get; set; }
        public int BundleId { get; set; }
        public int DeviceId { get; set; }
        public int? OrgItemId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CollectedAtUtc { get; set; }
        /// <summary>
        /// Required makes these columns non-null, so Category, Signature and Severity must be set
        /// before saving.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string Category { get; set; }
        [Required]
        [StringLength(400)]
        public string Signature { get; set; }
        [Required]
        [StringLength(16)]
        public string Severity { get; set; }
        public int Count { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? FirstSeenUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastSeenUtc { get; set; }
    }
}
