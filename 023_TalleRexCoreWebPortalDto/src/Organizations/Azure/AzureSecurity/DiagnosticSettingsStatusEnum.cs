namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

/// <summary>
/// Configured is zero, so an unset status reads as Configured.
/// </summary>
public enum DiagnosticSettingsStatusEnum
{
    Configured = 0,
    Misconfigured = 1
}
