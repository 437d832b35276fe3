namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A process running on a server, with its owner and resource use.
/// </summary>
public class SystemProcess
{
    public int Pid { get; set; }
    public string Name { get; set; }
    public string Username { get; set; }
    public long CpuUsage { get; set; }
    public long MemUsage { get; set; }
    public string CommandLine { get; set; }
}
