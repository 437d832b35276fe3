namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

/// <summary>
/// Configured is zero, so an unset status reads as Configured.
/// </summary>
public enum DiagnosticSettingsStatusEnum
{
    Configured = 0,
    Misconfigured = 1,
    /// <summary>
    /// The security settings page shows this while it fetches the selected diagnostic setting.
    /// </summary>
    Loading = 2
}
