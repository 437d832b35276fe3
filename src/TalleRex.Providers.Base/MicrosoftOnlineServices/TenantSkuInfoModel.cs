using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// What a tenant is licensed for: the service plans assigned to its organization (Graph's
/// organization.assignedPlans), each with its capability status.
/// </summary>
public class TenantSkuInfoModel
{
    public AssignedServicePlan[] AssignedPlans { get; set; }

    /// <summary>The tenant's SKU info from its assigned plans; none gives an empty list.</summary>
    public static TenantSkuInfoModel FromAssignedPlans(AssignedServicePlan[] assignedPlans)
    {
        return new TenantSkuInfoModel { AssignedPlans = assignedPlans ?? [] };
    }
}
