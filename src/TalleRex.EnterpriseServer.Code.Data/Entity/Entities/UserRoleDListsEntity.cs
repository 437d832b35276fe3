/*
 * Maps a named entry attached to a user role. It is indexed by UserRoleId so all entries for a
 * role load through that index, and a role can have any number of them.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("UserRoleId", Name = "IX_UserRoleDLists_UserRoleId")]
    [Table("UserRoleDLists")]
    public partial class UserRoleDListsEntity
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
        [InverseProperty("UserRoleDLists")]
        public virtual UserRolesEntity UserRole { get; set; } = null!;
    }
}
