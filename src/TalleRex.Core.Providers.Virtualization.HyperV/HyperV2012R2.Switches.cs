using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// Virtual switches: Get-VMSwitch, New-VMSwitch, Remove-VMSwitch.
public partial class HyperV2012R2
{
    /// <summary>The switches bound to a physical adapter of the host.</summary>
    public virtual VirtualSwitch[] GetExternalSwitches(string computerName)
        => GetSwitches(computerName, "External");

    public virtual VirtualSwitch[] GetSwitches(string server)
        => GetSwitches(server, null);

    public virtual bool SwitchExists(string server, string switchId)
        => GetSwitches(server).Any(s => string.Equals(s.SwitchId, switchId, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// New-VMSwitch with no physical adapter: a private switch, which joins only the VMs on the host.
    /// </summary>
    public virtual VirtualSwitch CreateSwitch(string server, string name)
    {
        var command = new Command("New-VMSwitch");
        command.Parameters.Add("Name", name);
        command.Parameters.Add("SwitchType", "Private");

        using var powerShellManager = GetPsManagerByServer(server);
        var created = powerShellManager.Execute(command, true).FirstOrDefault()
                      ?? throw new InvalidOperationException("Switch " + name + " was not created");
        return CreateSwitchFromPsObject(created);
    }

    public virtual ReturnCode DeleteSwitch(string server, string switchId)
    {
        using var powerShellManager = GetPsManagerByServer(server);
        var rawSwitch = powerShellManager.Execute(new Command("Get-VMSwitch"), true)
                            .FirstOrDefault(s => string.Equals(s.GetString("Id"), switchId, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException("Switch " + switchId + " not found");

        var command = new Command("Remove-VMSwitch");
        command.Parameters.Add("VMSwitch", rawSwitch);
        command.Parameters.Add("Force");
        powerShellManager.Execute(command);
        return ReturnCode.OK;
    }

    private VirtualSwitch[] GetSwitches(string server, string? switchType)
    {
        var command = new Command("Get-VMSwitch");
        if (switchType != null)
            command.Parameters.Add("SwitchType", switchType);

        using var powerShellManager = GetPsManagerByServer(server);
        return powerShellManager.Execute(command, true).Select(CreateSwitchFromPsObject).ToArray();
    }

    protected static VirtualSwitch CreateSwitchFromPsObject(PSObject rawSwitch) => new()
    {
        SwitchId = rawSwitch.GetString("Id"),
        Name = rawSwitch.GetString("Name"),
        SwitchType = rawSwitch.GetString("SwitchType")
    };
}
