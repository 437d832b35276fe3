namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// One page of Remote Desktop servers and the total count.
/// </summary>
public class RdsServersPaged
{
    public int RecordsCount { get; set; }
    public RdsServer[] Servers { get; set; }
}
