namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365;

/// <summary>
/// Actions on the selected Veeam Microsoft 365 objects (O365EventDetails); Apply archives them.
/// </summary>
public enum O365EventsAction
{
    Archive
}
