namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

/// <summary>
/// The tabs of the remote desktop policy pages, in the order RdsTabs shows them; a tab's name is also the settings name in its URL.
/// </summary>
public enum Tabs
{
    RdsPolicy,
    RdsDefaults,
    RdsCustomDefaults,
    RdsProfileDisks
}
