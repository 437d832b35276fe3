/*
 * Maps a compliance setting definition: a named setting for a platform and category, with display
 * text, a control type, its available values, and a dependency expressed as another setting and a
 * value. Both regular and agentless compliance profile setting rows point to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneComplianceSetting")]
    public partial class IntuneComplianceSettingEntity
    {
        [Key]
        public int Id { get; set; }
        public int Platform { get; set; }
        [StringLength(50)]
        public string Category { get; set; }
        [StringLength(50)]
        public string Name { get; set; }
        public string DisplayName { get; set; }
        [StringLength(30)]
        public string ControlType { get; set; }
        public string AvailableValues { get; set; }
        /// <summary>
        /// Stored as text capped at 50 characters, the same cap as Name. No foreign key is declared
        /// for it, so the database does not tie it to an existing setting row.
        /// </summary>
        [StringLength(50)]
        public string DependsOnSetting { get; set; }
        [StringLength(255)]
        public string DependsOnValue { get; set; }

        [InverseProperty(nameof(IntuneComplianceAgentlessProfileSettingsEntity.Setting))]
        public virtual ICollection<IntuneComplianceAgentlessProfileSettingsEntity> IntuneComplianceAgentlessProfileSettings { get; set; } = new List<IntuneComplianceAgentlessProfileSettingsEntity>();
        [InverseProperty(nameof(IntuneComplianceProfileSettingsEntity.Setting))]
        public virtual ICollection<IntuneComplianceProfileSettingsEntity> IntuneComplianceProfileSettings { get; set; } = new List<IntuneComplianceProfileSettingsEntity>();
    }
}
