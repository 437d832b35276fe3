/*
 * Lists one process by PID, name, user and command line, with CPU and memory usage as longs.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class SystemProcessesEntryUi
{
    public int Pid { get; set; }

    public string Name { get; set; }

    public string Username { get; set; }

    public long CpuUsage { get; set; }

    public long MemUsage { get; set; }

    public string CommandLine { get; set; }
}
