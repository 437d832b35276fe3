namespace TalleRex.Providers.Base.HostedSolution
{
    // The Sentinel watchlist whose rows to list, by its alias.
    public class GetSentinelWatchlistItemsRequest
    {
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
        public string WorkspaceName { get; set; }
        public string WatchlistAlias { get; set; }
    }
}
