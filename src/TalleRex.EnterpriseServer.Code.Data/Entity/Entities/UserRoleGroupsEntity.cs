/*
 * Maps a named group entry attached to a user role. It is indexed by UserRoleId, and a role can
 * carry many rows.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("UserRoleId", Name = "IX_UserRoleGroups_UserRoleId")]
    [Table("UserRoleGroups")]
    public partial class UserRoleGroupsEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserRoleId { get; set; }
        /// <summary>
        /// Capped at 50 characters. No uniqueness per role is declared.
        /// </summary>
        [StringLength(50)]
        public string Name { get; set; } = null!;

        [ForeignKey("UserRoleId")]
        [InverseProperty("UserRoleGroups")]
        public virtual UserRolesEntity UserRole { get; set; } = null!;
    }
}
