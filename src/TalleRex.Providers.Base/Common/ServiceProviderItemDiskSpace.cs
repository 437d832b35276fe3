namespace TalleRex.Providers.Base.Common;

/// <summary>
/// Disk space in bytes that one service item takes.
/// </summary>
public class ServiceProviderItemDiskSpace
{
    public int ItemId { get; set; }
    public long DiskSpace { get; set; }
}
