/*
 * Maps a named agentless compliance profile for an organization item, with integer platform and
 * ownership codes. Its setting rows are held in IntuneComplianceAgentlessProfileSettings.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneComplianceAgentlessProfile")]
    public partial class IntuneComplianceAgentlessProfileEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// A plain integer with no navigation property or foreign key attribute, so this class
        /// declares no relationship to an organization.
        /// </summary>
        public int OrgItemId { get; set; }
        public int Platform { get; set; }
        public int Ownership { get; set; }
        [StringLength(255)]
        public string Name { get; set; }

        [InverseProperty(nameof(IntuneComplianceAgentlessProfileSettingsEntity.Profile))]
        public virtual ICollection<IntuneComplianceAgentlessProfileSettingsEntity> IntuneComplianceAgentlessProfileSettings { get; set; } = new List<IntuneComplianceAgentlessProfileSettingsEntity>();
    }
}
