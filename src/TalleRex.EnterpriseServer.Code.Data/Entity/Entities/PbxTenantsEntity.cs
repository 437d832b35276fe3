/*
 * Maps a PBX tenant tied to one package and one service. The tenant carries a code, a name, an
 * optional extension range and a creation time. It may be paired with one VoicePbxOrgsEntity row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// A unique index on TenantCode, so inserting a second tenant with an existing code fails at
    /// the database.
    /// </summary>
    [Index("TenantCode", Name = "UQ_PbxTenants_Code", IsUnique = true)]
    [Table("PbxTenants")]
    public class PbxTenantsEntity
    {
        [Key]
        public int Id { get; set; }
        public int PackageId { get; set; }
        public int ServiceId { get; set; }
        [StringLength(50)]
        public string TenantCode { get; set; }
        [StringLength(200)]
        public string TenantName { get; set; }
        /// <summary>
        /// Both ends of the extension range are nullable and stored as given. This class makes no
        /// check that the start is at or below the end.
        /// </summary>
        public int? ExtensionStart { get; set; }
        public int? ExtensionEnd { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        public int? RenvedorObjectId { get; set; }

        [ForeignKey("PackageId")]
        [InverseProperty("PbxTenants")]
        public virtual PackagesEntity Package { get; set; }
        [ForeignKey("ServiceId")]
        [InverseProperty("PbxTenants")]
        public virtual ServicesEntity Service { get; set; }
        /// <summary>
        /// A single reference rather than a collection, so each tenant pairs with at most one
        /// VoicePbxOrgsEntity. That entity must expose a PbxTenant navigation.
        /// </summary>
        [InverseProperty("PbxTenant")]
        public virtual VoicePbxOrgsEntity VoicePbxOrgs { get; set; }
    }
}
