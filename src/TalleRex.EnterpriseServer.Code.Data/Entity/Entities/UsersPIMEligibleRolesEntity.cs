/*
 * Lists the role ids a user is eligible for, one row per role. UsersEntity lists these rows in its
 * UsersPIMEligibleRoles collection.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("UsersPIMEligibleRoles")]
public class UsersPIMEligibleRolesEntity
{
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    /// <summary>
    /// The id is stored as text of at most 36 characters. No navigation in this class refers to it.
    /// </summary>
    [StringLength(36)]
    public string PimEntraRoleId { get; set; }

    [ForeignKey("UserId")]
    [InverseProperty("UsersPIMEligibleRoles")]
    public virtual UsersEntity User { get; set; } = null!;
}
