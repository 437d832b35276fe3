/*
 * Maps the link between an account and the Teams user plan assigned to it, with created and
 * modified timestamps. There is no unique index on AccountId, so nothing here stops an account
 * from having several rows.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("TeamsUsers")]
    public partial class TeamsUsersEntity
    {
        [Key]
        public int Id { get; set; }
        public int AccountId { get; set; }
        public int TeamsUserPlanId { get; set; }
        /// <summary>
        /// The datetime column type stores no time zone and rounds to about 3 ms. Values read back
        /// have DateTimeKind.Unspecified.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Unlike most navigations in these entities it is not virtual, so a lazy-loading proxy
        /// cannot fill it. Load it with Include.
        /// </summary>
        [InverseProperty("TeamsUsers")]
        public TeamsUserPlansEntity TeamsUserPlan { get; set; } = null!;
    }
}
