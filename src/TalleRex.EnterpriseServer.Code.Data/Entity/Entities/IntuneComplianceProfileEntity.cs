/*
 * Maps a named compliance profile with an integer platform code and its setting rows. Unlike the
 * agentless compliance profile, it has no organization item or ownership field.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneComplianceProfile")]
    public partial class IntuneComplianceProfileEntity
    {
        [Key]
        public int Id { get; set; }
        public int Platform { get; set; }
        [StringLength(255)]
        public string Name { get; set; }

        [InverseProperty(nameof(IntuneComplianceProfileSettingsEntity.Profile))]
        public virtual ICollection<IntuneComplianceProfileSettingsEntity> IntuneComplianceProfileSettings { get; set; } = new List<IntuneComplianceProfileSettingsEntity>();
    }
}
