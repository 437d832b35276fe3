/*
 * Maps an account name attached to a user role. It is indexed by UserRoleId, and a role can carry
 * many rows.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("UserRoleId", Name = "IX_UserRoleFullAccessUsers_UserRoleId")]
    [Table("UserRoleFullAccessUsers")]
    public partial class UserRoleFullAccessUsersEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserRoleId { get; set; }
        /// <summary>
        /// Capped at 200 characters. Nothing here prevents the same account name appearing twice
        /// for one role.
        /// </summary>
        [StringLength(200)]
        public string AccountName { get; set; } = null!;

        [ForeignKey("UserRoleId")]
        [InverseProperty("UserRoleFullAccessUsers")]
        public virtual UserRolesEntity UserRole { get; set; } = null!;
    }
}
