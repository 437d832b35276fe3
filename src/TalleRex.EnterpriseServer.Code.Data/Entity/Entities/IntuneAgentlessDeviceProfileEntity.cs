/*
 * Maps a named agentless device profile that belongs to one organization item and has integer
 * platform and ownership codes. Its setting values are held as IntuneAgentlessDeviceProfileSetting
 * rows, and it links to IntuneAppsOrgs entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneAgentlessDeviceProfile")]
    public partial class IntuneAgentlessDeviceProfileEntity
    {
        [Key]
        public int Id { get; set; }
        [StringLength(200)]
        public string Name { get; set; }
        public int OrgItemId { get; set; }
        public int PlatformType { get; set; }
        public int OwnershipType { get; set; }

        [InverseProperty(nameof(IntuneAgentlessDeviceProfileSettingEntity.DeviceProfile))]
        public virtual ICollection<IntuneAgentlessDeviceProfileSettingEntity> IntuneAgentlessDeviceProfileSetting { get; set; } = new List<IntuneAgentlessDeviceProfileSettingEntity>();
        [ForeignKey(nameof(OrgItemId))]
        [InverseProperty(nameof(ExchangeOrganizationsEntity.IntuneAgentlessDeviceProfile))]
        public virtual ExchangeOrganizationsEntity OrgItem { get; set; }
        /// <summary>
        /// Both sides of this relationship are collections, so EF Core treats it as many-to-many
        /// through a join table, and ProfileId names this side's foreign key column in that table.
        /// </summary>
        [ForeignKey("ProfileId")]
        [InverseProperty(nameof(IntuneAppsOrgsEntity.Profile))]
        public virtual ICollection<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; } = new List<IntuneAppsOrgsEntity>();
    }
}
