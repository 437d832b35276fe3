namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

/// <summary>
/// The tabs of a virtual machine's edit pages, in the order EditTabs shows them.
/// </summary>
public enum Tabs
{
    General,
    Configuration,
    DVD,
    Snapshots,
    Network,
    Replication,
    AuditLogs
}
