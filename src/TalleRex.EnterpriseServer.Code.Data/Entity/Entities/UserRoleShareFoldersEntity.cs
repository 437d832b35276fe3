/*
 * Maps the UserRoleShareFolders table: each row gives a user role one share folder path together
 * with an access type string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleShareFolders_UserRoleId")]
[Table("UserRoleShareFolders")]
public class UserRoleShareFoldersEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    [StringLength(256)]
    public string ShareFolder { get; set; }

    /// <summary>
    /// Up to 36 characters; the value is a free string, and nothing in this class limits it to a
    /// fixed set of choices.
    /// </summary>
    [StringLength(36)]
    public string AccessType { get; set; }

    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleShareFolders))]
    public virtual UserRolesEntity UserRole { get; set; }
}
