namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// Outcome of a premium licence request: queued for manual handling, or a licence was returned
/// and applied.
/// </summary>
public enum LicenseResult
{
    IsRequested,
    IsActivated
}
