namespace TalleRex.Providers.Base.HostedSolution
{
    // The Sentinel watchlist row to delete.
    public class DeleteSentinelWatchlistItemRequest
    {
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
        public string WorkspaceName { get; set; }
        public string WatchlistAlias { get; set; }
        public string WatchlistItemId { get; set; }
    }
}
