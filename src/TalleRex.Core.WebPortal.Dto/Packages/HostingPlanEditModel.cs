/*
 * Holds the editable state of a hosting plan with the same members as the add-on edit model: ids,
 * name, description, inheritance flag, quota groups and product.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class HostingPlanEditModel
{
    public int PlanId { get; set; }
    public int ParentPlanId { get; set; }
    public int UserId { get; set; }
    public int ServerId { get; set; }
    public int PackageId { get; set; }
    public string PlanName { get; set; }
    public string PlanDescription { get; set; }
    public bool InheritableByReseller { get; set; }
    public List<DataSetQuotaGroupUi> QuotaGroups { get; set; }
    public ProductEditModel Product { get; set; }
}
