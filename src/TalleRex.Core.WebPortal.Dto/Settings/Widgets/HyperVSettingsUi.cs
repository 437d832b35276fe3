/*
 * Show flags for the virtual machine widget: VPS, RAM, disk, CPU, machines, networks and audit
 * logs.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class HyperVSettingsUi
{
    public bool ShowVPS { get; set; }
    public bool ShowRAM { get; set; }
    public bool ShowHDD { get; set; }
    public bool ShowCPU { get; set; }
    public bool ShowVirtualMachines { get; set; }
    public bool ShowVirtualNetwork { get; set; }
    public bool ShowAuditLogs { get; set; }
}
