/*
 * Maps one assignment row that ties an IntuneEspOrganizationProfile to a group, identified by a
 * GroupId string of at most 36 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("IntuneEspProfileAssignment")]
    public partial class IntuneEspProfileAssignmentEntity
    {
        [Key]
        public int Id { get; set; }
        public int EspOrganizationProfileId { get; set; }
        /// <summary>
        /// Kept as a string rather than a Guid, unlike the group ids in IntuneAppsOrgsEntity.
        /// </summary>
        [StringLength(36)]
        public string GroupId { get; set; }

        [ForeignKey(nameof(EspOrganizationProfileId))]
        [InverseProperty(nameof(IntuneEspOrganizationProfileEntity.IntuneEspProfileAssignment))]
        public virtual IntuneEspOrganizationProfileEntity EspOrganizationProfile { get; set; }
    }
}
