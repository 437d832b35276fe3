namespace TalleRex.Providers.Base.HostedSolution
{
    // The Sentinel watchlist to delete, by its alias.
    public class DeleteSentinelWatchlistRequest
    {
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
        public string WorkspaceName { get; set; }
        public string WatchlistAlias { get; set; }
    }
}
