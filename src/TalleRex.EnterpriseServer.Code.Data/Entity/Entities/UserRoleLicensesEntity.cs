/*
 * Maps the UserRoleLicenses table, where each row records one offer identifier for a user role and
 * points back to that role through UserRoleId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The index is not unique, so one role may hold several rows, and loading a role's licenses seeks
/// on UserRoleId.
/// </summary>
[Index(nameof(UserRoleId), Name = "IX_UserRoleLicenses_UserRoleId")]
[Table("UserRoleLicenses")]
public class UserRoleLicensesEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    [StringLength(200)]
    public string OfferId { get; set; }

    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleLicenses))]
    public virtual UserRolesEntity UserRole { get; set; }
}
