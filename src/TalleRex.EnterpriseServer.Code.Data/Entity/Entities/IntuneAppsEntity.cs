/*
 * Maps an IntuneApps row that describes an app: its name, integer OS and type codes, publisher and
 * link metadata, config text, an IsDeleted flag and a last-update time. An app belongs to at most
 * one organization item, and its per-organization records are held as IntuneAppsOrgs rows.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneApps")]
    [Index(nameof(OrgItemId), nameof(Name), Name = "IX_IntuneApps_OrgItemId_Name", IsUnique = true)]
    public partial class IntuneAppsEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(512)]
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so an app need not belong to an organization. The unique index pairs this
        /// column with Name, so no two apps in one organization share a name. How rows with a null
        /// OrgItemId are compared under that index depends on the database.
        /// </summary>
        public int? OrgItemId { get; set; }
        public int Os { get; set; }
        public int Type { get; set; }
        public string Description { get; set; }
        [StringLength(256)]
        public string Publisher { get; set; }
        public string Config { get; set; }
        public bool? IsFeatured { get; set; }
        [StringLength(256)]
        public string InformationUrl { get; set; }
        [StringLength(256)]
        public string PrivacyInformationUrl { get; set; }
        [StringLength(256)]
        public string Developer { get; set; }
        [StringLength(256)]
        public string Owner { get; set; }
        public string Notes { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset LastUpdated { get; set; }
        [StringLength(1024)]
        public string LogoUrl { get; set; }

        [InverseProperty(nameof(IntuneAppsOrgsEntity.IntuneApp))]
        public virtual ICollection<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; } = new List<IntuneAppsOrgsEntity>();

        [ForeignKey(nameof(OrgItemId))]
        [InverseProperty(nameof(ExchangeOrganizationsEntity.IntuneApps))]
        public virtual ExchangeOrganizationsEntity OrgItem { get; set; }
    }
}
