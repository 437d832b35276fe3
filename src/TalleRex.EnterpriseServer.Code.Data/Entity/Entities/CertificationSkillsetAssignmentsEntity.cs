/*
 * Links a skill certification to a skillset definition with a granted level, acting as a join row
 * that has its own surrogate key and timestamps. Both foreign keys are required ints, and each
 * fills the CertificationSkillsetAssignments collection on its parent.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CertificationSkillsetAssignments")]
    [Index(nameof(CertificationId), Name = "IX_CertificationSkillsetAssignments_CertificationId")]
    [Index(nameof(CertificationId), nameof(SkillsetDefinitionId), Name = "IX_CertificationSkillsetAssignments_CertificationId_SkillsetDefinitionId_Unique", IsUnique = true)]
    [Index(nameof(SkillsetDefinitionId), Name = "IX_CertificationSkillsetAssignments_SkillsetDefinitionId")]
    public class CertificationSkillsetAssignmentsEntity
    {
        [Key]
        public int CertificationSkillsetAssignmentId { get; set; }

        public int CertificationId { get; set; }

        public int SkillsetDefinitionId { get; set; }
        
        /// <summary>
        /// GrantedSkillLevel is a plain int, and the mapping enforces no range on it.
        /// </summary>
        public int GrantedSkillLevel { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime LastModifiedDate { get; set; }
        
        [ForeignKey("CertificationId")]
        [InverseProperty("CertificationSkillsetAssignments")]
        public virtual SkillCertificationsEntity Certification { get; set; }
        
        [ForeignKey("SkillsetDefinitionId")]
        [InverseProperty("CertificationSkillsetAssignments")]
        public virtual SkillsetDefinitionsEntity SkillsetDefinition { get; set; }
    }
}
