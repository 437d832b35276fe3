namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// The members of the providers' ReplicaFrequency, with its values (seconds, as Hyper-V's ReplicationFrequencySec):
/// the server's mappers cast it by value and convert it back by name.
/// </summary>
public enum ReplicaFrequencyUi
{
    Seconds30 = 30,
    Minutes5 = 300,
    Minutes15 = 900
}
