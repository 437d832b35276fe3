namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

/// <summary>
/// Commands of the device tab of a synced user (DeviceTabInfo).
/// </summary>
public enum DeviceCommands
{
    Detach,
    AddNew
}
