namespace TalleRex.Providers.Base.HostedSolution
{
    // One column value of a Sentinel watchlist row.
    public class SentinelWatchlistItemPairKeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
