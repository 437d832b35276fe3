/*
 * Maps an ExchangeOrganizationDomains row, which ties a domain to a service item. Item is the
 * required parent navigation, found through ItemID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The unique index means no two rows may share a DomainID, so a domain can belong to at most
    /// one organization row.
    /// </summary>
    [Index(nameof(DomainID), Name = "IX_ExchangeOrganizationDomains_UniqueDomain", IsUnique = true)]
    [Table("ExchangeOrganizationDomains")]
    public class ExchangeOrganizationDomainsEntity
    {
        [Key]
        public int OrganizationDomainID { get; set; }
        public int ItemID { get; set; }
        public int? DomainID { get; set; }
        public bool? IsHost { get; set; }
        public int DomainTypeID { get; set; }
        /// <summary>
        /// The Mos columns are non-null, so they default to 0 and false when not set.
        /// </summary>
        public int MosDomainType { get; set; }
        public bool MosIsVerified { get; set; }

        /// <summary>
        /// ItemID is a non-nullable int, so the relationship to ServiceItemsEntity is required. The
        /// parent's ExchangeOrganizationDomains collection is the other end of the link.
        /// </summary>
        [ForeignKey("ItemID")]
        [InverseProperty("ExchangeOrganizationDomains")]
        public virtual ServiceItemsEntity Item { get; set; }
    }
}
