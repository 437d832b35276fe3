/*
 * Maps the current assignment of a role to an account, with who assigned it and from what source.
 * The unique index on AccountId and UserRoleId allows one row per pair. Assigning the same role to
 * the same account twice fails on save. The separate UserRoleId index serves lookups by role
 * alone, which the composite index cannot serve because it leads with AccountId.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("AccountId", "UserRoleId", Name = "IX_UserRoleAssignments_AccountId_UserRoleId", IsUnique = true)]
    [Index("UserRoleId", Name = "IX_UserRoleAssignments_UserRoleId")]
    [Table("UserRoleAssignments")]
    public partial class UserRoleAssignmentsEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserRoleId { get; set; }
        public int AccountId { get; set; }
        /// <summary>
        /// Nullable, so an assignment can exist with no recorded date.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? AssignedDate { get; set; }
        /// <summary>
        /// Nullable with no navigation mapped. AssignedByName is required text stored alongside it.
        /// </summary>
        public int? AssignedByUserId { get; set; }
        [StringLength(256)]
        public string AssignedByName { get; set; } = null!;
        [StringLength(32)]
        public string Source { get; set; } = null!;
        [StringLength(500)]
        public string SourceDetail { get; set; } = null!;

        /// <summary>
        /// Both relationships are required: saving a row needs an existing account and role.
        /// </summary>
        [ForeignKey("AccountId")]
        [InverseProperty("UserRoleAssignments")]
        public virtual ExchangeAccountsEntity Account { get; set; } = null!;
        [ForeignKey("UserRoleId")]
        [InverseProperty("UserRoleAssignments")]
        public virtual UserRolesEntity UserRole { get; set; } = null!;
    }
}
