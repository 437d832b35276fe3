namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Import status of an Autopilot device identity; the members carry the names of Graph's
/// ImportedWindowsAutopilotDeviceIdentityImportStatus, so values convert by name.
/// </summary>
public enum AutopilotDeviceImportStatus
{
    Unknown,
    Pending,
    Partial,
    Complete,
    Error
}
