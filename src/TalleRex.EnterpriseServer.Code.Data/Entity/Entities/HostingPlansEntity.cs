using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("HostingPlans")]
public class HostingPlansEntity
{
    [Key]
    public int PlanID { get; set; }

    public int UserID { get; set; }

    [ForeignKey("UserID")]
    [InverseProperty("HostingPlans")]
    public virtual UsersEntity User { get; set; } = null!;

    [InverseProperty("Plan")]
    public virtual EcProductsEntity? EcProducts { get; set; }

    [InverseProperty("ParentPlan")]
    public virtual ICollection<EcProductPricesEntity> EcProductPricesParentPlan { get; set; } = new List<EcProductPricesEntity>();

    [InverseProperty("Plan")]
    public virtual ICollection<EcProductPricesEntity> EcProductPricesPlan { get; set; } = new List<EcProductPricesEntity>();

    [InverseProperty("Plan")]
    public virtual ICollection<HostingPlanQuotasEntity> HostingPlanQuotas { get; set; } = new List<HostingPlanQuotasEntity>();

    [InverseProperty("HostingAddon")]
    public virtual ICollection<VmTemplatesEntity> VmTemplates { get; set; } = new List<VmTemplatesEntity>();
}
