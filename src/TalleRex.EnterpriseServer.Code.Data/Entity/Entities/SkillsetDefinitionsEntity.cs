/*
 * Maps SkillsetDefinitions. Each definition has a general description plus one description per
 * level from beginner to expert, each capped at 1000 characters, and is linked to one UsersEntity
 * through UserID.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SkillsetDefinitions")]
public class SkillsetDefinitionsEntity
{
    [Key]
    public int SkillsetDefinitionId { get; set; }

    [StringLength(100)]
    public string Name { get; set; }

    [StringLength(1000)]
    public string Description { get; set; }

    [StringLength(1000)]
    public string BeginnerDescription { get; set; }

    [StringLength(1000)]
    public string IntermediateDescription { get; set; }

    [StringLength(1000)]
    public string AdvancedDescription { get; set; }

    [StringLength(1000)]
    public string ExpertDescription { get; set; }

    public int UserID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("SkillsetDefinitions")]
    public virtual UsersEntity User { get; set; }

    /// <summary>
    /// This collection and UserSkillAssignments pair with a SkillsetDefinition navigation on the
    /// child entities. Both start empty, so a new definition needs no null check.
    /// </summary>
    [InverseProperty("SkillsetDefinition")]
    public virtual ICollection<CertificationSkillsetAssignmentsEntity> CertificationSkillsetAssignments { get; set; } = new List<CertificationSkillsetAssignmentsEntity>();

    [InverseProperty("SkillsetDefinition")]
    public virtual ICollection<UserSkillAssignmentsEntity> UserSkillAssignments { get; set; } = new List<UserSkillAssignmentsEntity>();
}
