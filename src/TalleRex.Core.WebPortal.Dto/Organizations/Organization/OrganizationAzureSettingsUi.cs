/*
 * Carries one optional plan id, and the class is sealed.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public sealed class OrganizationAzureSettingsUi
{
    public string? AzurePlanId { get; set; }
}
