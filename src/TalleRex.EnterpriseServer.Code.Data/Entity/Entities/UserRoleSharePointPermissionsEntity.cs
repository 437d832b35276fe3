/*
 * Maps the UserRoleSharePointPermissions table: each row grants a user role a numeric permission
 * on a site, together with a list id and a name, all keyed back to the role by UserRoleId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleSharePointPermissions_UserRoleId")]
[Table("UserRoleSharePointPermissions")]
public class UserRoleSharePointPermissionsEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    public int Permission { get; set; }

    /// <summary>
    /// Allows up to 2000 characters, far above the other strings in this class, so long site
    /// addresses fit.
    /// </summary>
    [StringLength(2000)]
    public string SiteUrl { get; set; }

    [StringLength(36)]
    public string SiteListId { get; set; }

    [StringLength(50)]
    public string Name { get; set; }

    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleSharePointPermissions))]
    public virtual UserRolesEntity UserRole { get; set; }
}
