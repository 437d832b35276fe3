/*
 * Maps the HostingPlanQuotas join table, which gives a hosting plan a QuotaValue for a quota.
 * PlanID and QuotaID together form the primary key, so a plan holds at most one value for each
 * quota.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("HostingPlanQuotas")]
    [PrimaryKey(nameof(PlanID), nameof(QuotaID))]
    public partial class HostingPlanQuotasEntity
    {
        [Key]
        [ForeignKey(nameof(Plan))]
        public int PlanID { get; set; }
        [Key]
        [ForeignKey(nameof(Quota))]
        public int QuotaID { get; set; }
        public int QuotaValue { get; set; }

        [InverseProperty(nameof(HostingPlansEntity.HostingPlanQuotas))]
        public virtual HostingPlansEntity Plan { get; set; }
        [InverseProperty(nameof(QuotasEntity.HostingPlanQuotas))]
        public virtual QuotasEntity Quota { get; set; }
    }
}
