/*
 * Names each detail tab for a device agent, from OS and hardware through updates, security and
 * diagnostics. Values follow declaration order from 0, so inserting a member shifts every later
 * value.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public enum AgentInfoTab
{
    Os, Cpu, Memory, Bios, Tpm, MotherBoard, Monitor, System, Network, PhysicalDisks,
    LogicalDisks, Software, Firewall, CriticalUpdates, DefinitionUpdates, Drivers,
    FeaturePacks, SecurityUpdates, ServicePacks, Tools, UpdateRollups, Updates,
    FailedUpdates, WindowsUpdateHealth, Settings, Location, Timeline, IpGeolocationDetails,
    LocalUsers, LocalGroups, Recommendations, Vulnerabilities, MigrationLog,
    Gpu, WifiSignal, DiskQueueLength, NegativeExperiences, DeviceStats, DeviceTrends,
    Diagnostics, Tickets
}
