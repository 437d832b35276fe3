namespace TalleRex.Providers.Base.Virtualization.Replication;

public class ReplicationServerInfo
{
}
