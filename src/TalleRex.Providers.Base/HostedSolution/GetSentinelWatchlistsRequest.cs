namespace TalleRex.Providers.Base.HostedSolution
{
    // Which workspace's Sentinel watchlists to list.
    public class GetSentinelWatchlistsRequest
    {
        public string SubscriptionId { get; set; }
        public string ResourceGroupName { get; set; }
        public string WorkspaceName { get; set; }
    }
}
