/*
 * Maps the UserRoleMicrosoft365Groups table: each row names one group by its mail nickname and
 * belongs to one user role through UserRoleId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleMicrosoft365Groups_UserRoleId")]
[Table("UserRoleMicrosoft365Groups")]
public class UserRoleMicrosoft365GroupsEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    /// <summary>
    /// Capped at 50 characters, both in the mapped column size and in data-annotation validation.
    /// </summary>
    [StringLength(50)]
    public string MailNickname { get; set; }

    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleMicrosoft365Groups))]
    public virtual UserRolesEntity UserRole { get; set; }
}
