namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

/// <summary>
/// The tabs of the RDS server editor, in the order they are shown; NotSet (the default) is no tab.
/// </summary>
public enum EditTabs
{
    NotSet,
    General,
    Browse,
    Installed,
    Updates,
}
