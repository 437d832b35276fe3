namespace TalleRex.Providers.Base.HostedSolution
{
    // A Microsoft Sentinel watchlist of a Log Analytics workspace.
    public class SentinelWatchlist
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public string Etag { get; set; }
        public string UploadStatus { get; set; }
    }
}
