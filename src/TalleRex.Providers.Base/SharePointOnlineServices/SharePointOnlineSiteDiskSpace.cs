namespace TalleRex.Providers.Base.SharePointOnlineServices;

/// <summary>
/// The disk space (in MB) that one SharePoint Online site collection uses.
/// </summary>
public class SharePointOnlineSiteDiskSpace
{
    public string Url { get; set; }
    public double DiskSpace { get; set; }
}
