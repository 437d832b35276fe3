using System.Management.Automation;
using TalleRex.Core.Providers.Virtualization.HyperV;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Tests.Providers;

#pragma warning disable CA1416 // the provider is marked Windows-only; these tests run no cmdlet

public class HyperV2012R2Tests
{
    /// <summary>Opens the provider's command building to the tests.</summary>
    private sealed class Commands : HyperV2012R2
    {
        public static string[] For(string name, VirtualMachineRequestedState state) =>
            GetStateCommands(name, state)
                .Select(c => c.CommandText + string.Concat(c.Parameters.Select(p => " -" + p.Name + (p.Value == null ? "" : " " + p.Value))))
                .ToArray();
    }

    [Fact]
    public void Reboot_ShutsTheGuestDownThenStartsIt()
    {
        Assert.Equal(new[] { "Stop-VM -Name web01 -Force", "Start-VM -Name web01" },
            Commands.For("web01", VirtualMachineRequestedState.Reboot));
    }

    [Fact]
    public void TurnOff_PullsThePlug_InsteadOfAskingTheGuest()
    {
        Assert.Equal(new[] { "Stop-VM -Name web01 -TurnOff" },
            Commands.For("web01", VirtualMachineRequestedState.TurnOff));
    }

    [Fact]
    public void UndefinedRequestedState_Throws()
    {
        Assert.Throws<ArgumentOutOfRangeException>(() => Commands.For("web01", (VirtualMachineRequestedState)99));
    }

    [Fact]
    public void GetVmOutput_IsReadInMegabytesAndMilliseconds()
    {
        var raw = new PSObject();
        raw.Properties.Add(new PSNoteProperty("Id", Guid.Parse("6c1f2a0e-0000-4000-8000-000000000001")));
        raw.Properties.Add(new PSNoteProperty("Name", "web01"));
        raw.Properties.Add(new PSNoteProperty("State", "RunningCritical"));
        raw.Properties.Add(new PSNoteProperty("MemoryStartup", 2048L * 1024 * 1024));
        raw.Properties.Add(new PSNoteProperty("MemoryAssigned", 1024L * 1024 * 1024));
        raw.Properties.Add(new PSNoteProperty("Uptime", TimeSpan.FromSeconds(90)));
        raw.Properties.Add(new PSNoteProperty("ProcessorCount", 4));
        raw.Properties.Add(new PSNoteProperty("ReplicationState", "Replicating"));

        var vm = VirtualMachineHelper.CreateVirtualMachineFromPsObject(raw);

        Assert.Equal("6c1f2a0e-0000-4000-8000-000000000001", vm.VirtualMachineId);
        Assert.Equal(VirtualMachineState.Running, vm.State);
        Assert.Equal(2048, vm.RamSize);
        Assert.Equal(1024, vm.RamUsage);
        Assert.Equal(90000, vm.Uptime);
        Assert.Equal(4, vm.CpuCores);
        Assert.Equal(1, vm.Generation);
        Assert.Equal(ReplicationState.Replicating, vm.ReplicationState);
    }

    [Fact]
    public void UnknownHeartbeatOrStateNames_ReadAsNoneAndUnknown()
    {
        Assert.Equal(OperationalStatus.NoContact, VirtualMachineHelper.GetHeartbeatStatus("No Contact"));
        Assert.Equal(OperationalStatus.None, VirtualMachineHelper.GetHeartbeatStatus("Degraded"));
        Assert.Equal(VirtualMachineState.Unknown, VirtualMachineHelper.GetVMState("Broken"));
    }
}
