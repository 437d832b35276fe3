/*
 * Device settings page tabs, distinct from the shared folders' own Tabs enum.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings;

public enum Tabs
{
    DeviceProfile, CloudUpdate, SecurityHardening, TrustedSites,
    Devices, ManagedApplications, IntuneSettings, IntuneCompliance, DexEventRules, IntuneApps
}
