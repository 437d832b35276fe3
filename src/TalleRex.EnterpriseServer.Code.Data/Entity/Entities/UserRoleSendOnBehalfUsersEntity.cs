/*
 * Maps the UserRoleSendOnBehalfUsers table; its shape matches the send-as rows, holding one
 * account name per row for a user role.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleSendOnBehalfUsers_UserRoleId")]
[Table("UserRoleSendOnBehalfUsers")]
public class UserRoleSendOnBehalfUsersEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    [StringLength(200)]
    public string AccountName { get; set; }

    /// <summary>
    /// InverseProperty pairs this reference with the role's UserRoleSendOnBehalfUsers collection,
    /// so both ends describe one relationship rather than two separate ones.
    /// </summary>
    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleSendOnBehalfUsers))]
    public virtual UserRolesEntity UserRole { get; set; }
}
