using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Statistics
{
    /// <summary>
    /// A statistics site. Id is the panel's item id; SiteId is the id the statistics service gives.
    /// </summary>
    public class StatsSite : ServiceProviderItem
    {
        public string SiteId { get; set; }

        public string Status { get; set; }

        public StatsUser[] Users { get; set; }

        /// <summary>Link to the site's reports.</summary>
        public string StatisticsUrl { get; set; }

        public int TimeZoneId { get; set; }
    }
}
