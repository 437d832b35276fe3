/*
 * Maps a join row linking a user role to an IntuneAppsOrgsEntity row, so one role can link to many
 * of those and the reverse. Only UserRoleId is indexed, and no unique index covers the pair, so
 * the same link can be stored twice.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("UserRoleId", Name = "IX_UserRoleIntuneAppsOrgs_UserRoleId")]
    [Table("UserRoleIntuneAppsOrgs")]
    public partial class UserRoleIntuneAppsOrgsEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserRoleId { get; set; }
        public int IntuneAppOrgId { get; set; }

        /// <summary>
        /// Both links are required: saving needs existing rows behind IntuneAppOrgId and
        /// UserRoleId.
        /// </summary>
        [ForeignKey("IntuneAppOrgId")]
        [InverseProperty("UserRoleIntuneAppsOrgs")]
        public virtual IntuneAppsOrgsEntity IntuneAppOrg { get; set; } = null!;
        [ForeignKey("UserRoleId")]
        [InverseProperty("UserRoleIntuneAppsOrgs")]
        public virtual UserRolesEntity UserRole { get; set; } = null!;
    }
}
