using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("HostingPlans")]
public class HostingPlansEntity
{
    [Key]
    public int PlanID { get; set; }

    /// <summary>The reseller space the plan draws its resources from; null for the administrator's plans.</summary>
    public int? PackageID { get; set; }

    public int? ServerID { get; set; }

    [StringLength(200)]
    public string? PlanName { get; set; }

    public string? PlanDescription { get; set; }

    public bool Available { get; set; }

    public decimal SetupPrice { get; set; }

    public decimal RecurringPrice { get; set; }

    public int RecurrenceUnit { get; set; }

    public int RecurrenceLength { get; set; }

    public bool IsAddon { get; set; }

    /// <summary>The plan this one was imported from (a reseller's copy of its owner's plan).</summary>
    public int? ParentPlanID { get; set; }

    public bool InheritableByReseller { get; set; }

    public bool HideAddons { get; set; }

    public bool Hidden { get; set; }

    public DateTime? LastModified { get; set; }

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
