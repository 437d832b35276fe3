/*
 * Policy states numbered 0 to 2, with Default at 0 as the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public enum SystemPreferredMfaPolicyStateUi
{
    Default = 0,
    Enabled = 1,
    Disabled = 2
}
