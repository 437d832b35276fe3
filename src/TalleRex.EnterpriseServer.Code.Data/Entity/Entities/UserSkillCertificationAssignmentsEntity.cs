/*
 * Records that a user, under a given UserIdentifier, holds one certification and when it was
 * assigned. Each row links UsersEntity to SkillCertificationsEntity, and both list these rows in
 * their UserSkillCertificationAssignments collections.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("CertificationId", Name = "IX_UserSkillCertificationAssignments_CertificationId")]
[Index("UserID", "UserIdentifier", Name = "IX_UserSkillCertificationAssignments_UserID_UserIdentifier")]
[Index("UserID", "UserIdentifier", "CertificationId", Name = "IX_UserSkillCertificationAssignments_UserID_UserIdentifier_CertificationId_Unique", IsUnique = true)]
[Table("UserSkillCertificationAssignments")]
public class UserSkillCertificationAssignmentsEntity
{
    [Key]
    public int UserCertificationAssignmentId { get; set; }

    public int UserID { get; set; }

    [StringLength(100)]
    public string UserIdentifier { get; set; }

    public int CertificationId { get; set; }

    /// <summary>
    /// The datetime column type rounds to about 1/300 of a second and holds only dates from 1753
    /// on. The same applies to CreatedDate and LastModifiedDate below.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime AssignedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime LastModifiedDate { get; set; }

    [ForeignKey("CertificationId")]
    [InverseProperty("UserSkillCertificationAssignments")]
    public virtual SkillCertificationsEntity Certification { get; set; } = null!;

    [ForeignKey("UserID")]
    [InverseProperty("UserSkillCertificationAssignments")]
    public virtual UsersEntity User { get; set; } = null!;
}
