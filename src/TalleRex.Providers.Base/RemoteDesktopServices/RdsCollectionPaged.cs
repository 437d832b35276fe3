namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// One page of Remote Desktop collections and the total count.
/// </summary>
public class RdsCollectionPaged
{
    public int RecordsCount { get; set; }
    public RdsCollection[] Collections { get; set; }
}
