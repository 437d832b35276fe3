/*
 * Records a user's level in one skillset definition, optionally tied to a certification. Each row
 * joins UsersEntity, SkillsetDefinitionsEntity and SkillCertificationsEntity, and each of them
 * lists these rows in its own UserSkillAssignments collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The index covers CertificationId, the one optional foreign key, so rows can be looked up by
/// certification.
/// </summary>
[Index("CertificationId", Name = "IX_UserSkillAssignments_CertificationId")]
[Table("UserSkillAssignments")]
public class UserSkillAssignmentsEntity
{
    [Key]
    public int UserSkillAssignmentId { get; set; }

    public int UserID { get; set; }

    [StringLength(100)]
    public string? UserIdentifier { get; set; }

    public int SkillsetDefinitionId { get; set; }

    public int Level { get; set; }

    /// <summary>
    /// These dates have no column type, so with SQL Server they map to the default datetime2. The
    /// datetime type used in UserSkillCertificationAssignmentsEntity is coarser.
    /// </summary>
    public DateTime CreatedDate { get; set; }

    public DateTime LastModifiedDate { get; set; }

    public int Source { get; set; }

    /// <summary>
    /// CertificationId is nullable, which makes the Certification relationship optional. A row with
    /// null here has no certification, and Certification stays null.
    /// </summary>
    public int? CertificationId { get; set; }

    public bool IsCertificateOverrided { get; set; }

    [ForeignKey("CertificationId")]
    [InverseProperty("UserSkillAssignments")]
    public virtual SkillCertificationsEntity Certification { get; set; }

    [ForeignKey("SkillsetDefinitionId")]
    [InverseProperty("UserSkillAssignments")]
    public virtual SkillsetDefinitionsEntity SkillsetDefinition { get; set; } = null!;

    [ForeignKey("UserID")]
    [InverseProperty("UserSkillAssignments")]
    public virtual UsersEntity User { get; set; } = null!;
}
