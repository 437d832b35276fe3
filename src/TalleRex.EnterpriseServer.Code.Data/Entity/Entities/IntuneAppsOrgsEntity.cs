/*
 * Maps an IntuneAppsOrgs row that ties one IntuneApps record to one organization item. Each row
 * holds the GUIDs of the app, the assigned group and the company portal group, plus a last-update
 * time. User-role links hang from it, and it has many-to-many links to accounts, agentless device
 * profiles and agent settings.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneAppsOrgs")]
    [Index(nameof(OrgItemId), nameof(IntuneAppId), Name = "UQ_IntuneAppsOrgs_OrgItemId_IntuneAppId", IsUnique = true)]
    [Index(nameof(AppId), Name = "UQ_IntuneAppsOrgs_AppId", IsUnique = true)]
    public partial class IntuneAppsOrgsEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Unique together with IntuneAppId, so an app is linked to a given organization at most
        /// once.
        /// </summary>
        public int OrgItemId { get; set; }
        public int IntuneAppId { get; set; }
        /// <summary>
        /// Has a unique index of its own, so no two rows can share an AppId, even for different
        /// organizations.
        /// </summary>
        public Guid AppId { get; set; }
        public Guid AssignedGroupId { get; set; }
        public DateTimeOffset LastUpdated { get; set; }
        public Guid CompanyPortalGroupId { get; set; }

        [InverseProperty(nameof(UserRoleIntuneAppsOrgsEntity.IntuneAppOrg))]
        public virtual ICollection<UserRoleIntuneAppsOrgsEntity> UserRoleIntuneAppsOrgs { get; set; } = new List<UserRoleIntuneAppsOrgsEntity>();
        [ForeignKey(nameof(IntuneAppId))]
        [InverseProperty(nameof(IntuneAppsEntity.IntuneAppsOrgs))]
        public virtual IntuneAppsEntity IntuneApp { get; set; }
        [ForeignKey(nameof(OrgItemId))]
        [InverseProperty(nameof(ExchangeOrganizationsEntity.IntuneAppsOrgs))]
        public virtual ExchangeOrganizationsEntity OrgItem { get; set; }

        /// <summary>
        /// In each of these three many-to-many collections, IntuneAppsOrgsId is this side's foreign
        /// key column in the join table.
        /// </summary>
        [ForeignKey("IntuneAppsOrgsId")]
        [InverseProperty(nameof(ExchangeAccountsEntity.IntuneAppsOrgs))]
        public virtual ICollection<ExchangeAccountsEntity> Account { get; set; } = new List<ExchangeAccountsEntity>();
        [ForeignKey("IntuneAppsOrgsId")]
        [InverseProperty(nameof(IntuneAgentlessDeviceProfileEntity.IntuneAppsOrgs))]
        public virtual ICollection<IntuneAgentlessDeviceProfileEntity> Profile { get; set; } = new List<IntuneAgentlessDeviceProfileEntity>();
        [ForeignKey("IntuneAppsOrgsId")]
        [InverseProperty(nameof(WinAgentSettingsEntity.IntuneAppsOrgs))]
        public virtual ICollection<WinAgentSettingsEntity> DeviceSetting { get; set; } = new List<WinAgentSettingsEntity>();
    }
}
