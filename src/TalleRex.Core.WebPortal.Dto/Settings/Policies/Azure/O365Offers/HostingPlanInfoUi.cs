namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// A hosting plan (or add-on) that includes a Microsoft 365 offer.
/// </summary>
public class HostingPlanInfoUi
{
    public int PlanId { get; set; }
    public string PlanName { get; set; }
    public bool IsAddon { get; set; }
}
