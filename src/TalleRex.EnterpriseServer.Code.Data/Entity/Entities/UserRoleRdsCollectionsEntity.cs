/*
 * Maps the UserRoleRdsCollections table, linking a user role to collection ids that are stored as
 * plain integers.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index(nameof(UserRoleId), Name = "IX_UserRoleRdsCollections_UserRoleId")]
[Table("UserRoleRdsCollections")]
public class UserRoleRdsCollectionsEntity
{
    [Key]
    public int Id { get; set; }

    public int UserRoleId { get; set; }

    /// <summary>
    /// Only a plain integer in this class; no navigation property is declared for it.
    /// </summary>
    public int RdsCollectionId { get; set; }

    [ForeignKey(nameof(UserRoleId))]
    [InverseProperty(nameof(UserRolesEntity.UserRoleRdsCollections))]
    public virtual UserRolesEntity UserRole { get; set; }
}
