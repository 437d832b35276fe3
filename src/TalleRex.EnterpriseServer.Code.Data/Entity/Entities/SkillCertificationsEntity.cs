/*
 * Maps SkillCertifications. Each certification is linked to one UsersEntity through UserID. It is
 * the target of three assignment sets (certification-to-skillset, user skill and user
 * certification assignments), and each refers back through a Certification navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SkillCertifications")]
public class SkillCertificationsEntity
{
    [Key]
    public int CertificationId { get; set; }

    [StringLength(100)]
    public string Name { get; set; }

    [StringLength(50)]
    public string Code { get; set; }

    [StringLength(1000)]
    public string Description { get; set; }

    public int UserID { get; set; }

    /// <summary>
    /// Both timestamps use the SQL Server datetime type, which rounds fractional seconds to about a
    /// three-hundredth of a second.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastModifiedDate { get; set; }

    public int? MinimumQuantity { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("SkillCertifications")]
    public virtual UsersEntity User { get; set; }

    /// <summary>
    /// Starts empty, so assignments can be added to a new certification without a null check.
    /// </summary>
    [InverseProperty("Certification")]
    public virtual ICollection<CertificationSkillsetAssignmentsEntity> CertificationSkillsetAssignments { get; set; } = new List<CertificationSkillsetAssignmentsEntity>();

    [InverseProperty("Certification")]
    public virtual ICollection<UserSkillAssignmentsEntity> UserSkillAssignments { get; set; } = new List<UserSkillAssignmentsEntity>();

    [InverseProperty("Certification")]
    public virtual ICollection<UserSkillCertificationAssignmentsEntity> UserSkillCertificationAssignments { get; set; } = new List<UserSkillCertificationAssignmentsEntity>();
}
