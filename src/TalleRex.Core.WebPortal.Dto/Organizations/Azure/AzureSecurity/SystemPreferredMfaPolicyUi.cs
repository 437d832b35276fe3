/*
 * Carries the same four policy values as the SystemPreferredMfaPolicy properties of
 * AzureSecuritySettingsUi. State starts at Default even though it is nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SystemPreferredMfaPolicyUi
{
    public SystemPreferredMfaPolicyStateUi? State { get; set; } = SystemPreferredMfaPolicyStateUi.Default;
    public SystemPreferredMfaPolicyIncludeTargetTypeUi IncludeTargetType { get; set; }
    public string? IncludeGroupId { get; set; }
    public string? ExcludeGroupId { get; set; }
}
