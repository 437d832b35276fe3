/*
 * Identifies a Windows Server 2019 host and, once the base class has handled a newly created VM,
 * can register that VM as a cluster role through the PowerShell cmdlet
 * Add-ClusterVirtualMachineRole, which runs only when the HighlyAvailable setting is true.
 */
using System;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using TalleRex.Base.OS;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

[SupportedOSPlatform("windows")]
public class HyperV2019 : HyperV2016
{
    public override bool IsInstalled()
        => Runtime.OS.WindowsVersion == WindowsVersions.WindowsServer2019;

    protected override void OnVmCreated(VirtualMachine virtualMachine)
    {
        // The base handling runs first, so cluster registration happens only after it.
        base.OnVmCreated(virtualMachine);
        SetHighAvailability(virtualMachine);
    }

    void SetHighAvailability(VirtualMachine virtualMachine)
    {
        if (!ProviderSettings.GetBool("HighlyAvailable")) return;

        try
        {
            var cmd = new Command("Add-ClusterVirtualMachineRole");
            cmd.Parameters.Add("Name", virtualMachine.Name);
            cmd.Parameters.Add("VirtualMachine", virtualMachine.Name);

            // Cluster is passed only when the setting is non-empty.
            if (!string.IsNullOrEmpty(ProviderSettings["Cluster"]))
                cmd.Parameters.Add("Cluster", ProviderSettings["Cluster"]);

            using var ps = GetPsManager(virtualMachine.VirtualMachineId);
            ps.Execute(cmd);
        }
        catch (Exception e)
        {
            // The error is logged rather than rethrown, so a failed cluster registration does not
            // fail the VM creation.
            HyperVLog.LogWarning("Failed to set high availability:" + e);
        }
    }
}
