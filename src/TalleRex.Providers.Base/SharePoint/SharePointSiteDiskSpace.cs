namespace TalleRex.Providers.Base.SharePoint
{
    /// <summary>The storage a site collection (by url) uses, as Enterprise_CalculateSiteCollectionsDiskSpace reports it.</summary>
    public class SharePointSiteDiskSpace
    {
        public string Url { get; set; }

        public long DiskSpace { get; set; }
    }
}
