/*
 * One service plan within a license offer. ServicePlanId is a nullable Guid, so a missing id stays
 * null rather than becoming Guid.Empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365LicenseServicePlanUi
{
    public string? OfferId { get; set; }
    public Guid? ServicePlanId { get; set; }
    public string? ServicePlanName { get; set; }
    public bool IsInUse { get; set; }
    public string? DisplayName { get; set; }
    public string? TargetType { get; set; }
}
