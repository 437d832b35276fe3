using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Upgrade;

/// <summary>
/// A machine taking part in an upgrade, with the components installed on it.
/// </summary>
public class ServerMachine
{
    public string SID { get; set; }
    public int PrimaryServerId { get; set; }
    public string PrimaryServerVersion { get; set; }
    public string Error { get; set; }
    public bool UpdateUnavailable { get; set; }
    public global::System.Guid? Guid { get; set; }
    public bool IsAzure { get; set; }
    public double ServerFreeSpacePercents { get; set; }
    public List<ServerComponent> Components { get; set; } = new();
}
