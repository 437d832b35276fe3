/*
 * Maps ExchangeOrganizationSettings, which holds named XML blobs for one organization item and is
 * reached through ItemID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// Keyless entities are never tracked by EF Core. Queries return read-only results, and
    /// SaveChanges cannot insert, update or delete these rows.
    /// </summary>
    [Keyless]
    [Table("ExchangeOrganizationSettings")]
    public class ExchangeOrganizationSettingsEntity
    {
        public int ItemID { get; set; }
        [StringLength(100)]
        public string SettingsName { get; set; }
        /// <summary>
        /// Xml has no length cap, so a whole settings document is stored as one unbounded string.
        /// </summary>
        public string Xml { get; set; }

        [ForeignKey("ItemID")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
    }
}
