namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>The replica server setting of a Hyper-V host.</summary>
public class ReplicationServerInfo
{
    public bool Enabled { get; set; }
    public string ComputerName { get; set; }
}
