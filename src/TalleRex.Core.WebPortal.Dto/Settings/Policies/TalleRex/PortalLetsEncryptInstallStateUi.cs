namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum PortalLetsEncryptInstallStateUi
{
    Completed,
    Failed,
    Started,
    InProgress,
    /// <summary>No install known for the site (never started, or the server restarted): the page lists no result for it.</summary>
    Unknown,
}
