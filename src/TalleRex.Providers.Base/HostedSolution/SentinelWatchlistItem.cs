using System.Collections.Generic;

namespace TalleRex.Providers.Base.HostedSolution
{
    // One row of a Sentinel watchlist: its item id and its column values.
    public class SentinelWatchlistItem
    {
        public string Id { get; set; }
        public List<SentinelWatchlistItemPairKeyValue> ItemsKeyValue { get; set; }
    }
}
