namespace TalleRex.Core.WebPortal.Dto.Settings;

/// <summary>
/// Written from its callers: the actions of the applications table's action menu (None is its
/// placeholder entry).
/// </summary>
public enum ApplicationActionTypes
{
    None,
    DisableApplicationUpdates,
    EnableApplicationUpdates,
    AddToDeviceAppGroup,
}
