/*
 * Maps the UserRoleSendAsUsers table: one row per account name that a user role lists for send-as,
 * tied to the role by UserRoleId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleSendAsUsers_UserRoleId")]
[Table("UserRoleSendAsUsers")]
public class UserRoleSendAsUsersEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    [StringLength(200)]
    public string AccountName { get; set; }

    /// <summary>
    /// UserRoleId is a non-nullable int, so every row must carry a role id.
    /// </summary>
    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleSendAsUsers))]
    public virtual UserRolesEntity UserRole { get; set; }
}
