namespace TalleRex.Providers.Base.HostedSolution
{
    // A Sentinel watchlist to create or replace, with its content (e.g. CSV text) and how to read it.
    public class CreateOrUpdateSentinelWatchlistRequest
    {
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
        public string WorkspaceName { get; set; }
        public string WatchlistName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Provider { get; set; }
        public string Source { get; set; }
        public string ItemsSearchKey { get; set; }
        public string ContentType { get; set; }
        public int NumberOfLinesToSkip { get; set; }
        public string RawContent { get; set; }
    }
}
