/*
 * Links one IntuneEspProfile row to an optional organization item and a GraphId string. It owns
 * the group assignment rows for that pairing.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneEspOrganizationProfile")]
    public partial class IntuneEspOrganizationProfileEntity
    {
        [Key]
        public int Id { get; set; }
        public int EspProfileId { get; set; }
        [StringLength(255)]
        public string GraphId { get; set; }
        /// <summary>
        /// Nullable and without a navigation property, so a row may have no organization item, and
        /// this class declares no relationship to one.
        /// </summary>
        public int? OrgItemId { get; set; }

        [ForeignKey(nameof(EspProfileId))]
        [InverseProperty(nameof(IntuneEspProfileEntity.IntuneEspOrganizationProfile))]
        public virtual IntuneEspProfileEntity EspProfile { get; set; }
        [InverseProperty(nameof(IntuneEspProfileAssignmentEntity.EspOrganizationProfile))]
        public virtual ICollection<IntuneEspProfileAssignmentEntity> IntuneEspProfileAssignment { get; set; } = new List<IntuneEspProfileAssignmentEntity>();
    }
}
