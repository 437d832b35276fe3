namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum SystemServiceStatusEntryUi
{
    Stopped,
    Started,
    Pause,
    Continue,
}
