namespace TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;

/// <summary>
/// Written from its callers: the Hyper-V replica server that a virtualization service replicates to,
/// with the storage path there and the thumbprint of the certificate used.
/// </summary>
public class SetReplicaServerUi
{
    public int ServiceId { get; set; }
    public string? RemoteServer { get; set; }
    public string? StoragePath { get; set; }
    public string? Thumbprint { get; set; }
}
