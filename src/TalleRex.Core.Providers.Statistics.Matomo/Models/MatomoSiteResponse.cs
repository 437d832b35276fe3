/*
 * Plain data holder that Newtonsoft.Json fills from one site object in a Matomo reply; the
 * provider reads only Name and IdSite from it.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.Statistics.Matomo.Models
{
    /// <summary>
    /// Represents a single website entry returned by the Matomo
    /// SitesManager.getAllSites / getSiteFromId API calls.
    /// </summary>
    public class MatomoSiteResponse
    {
        /// <summary>
        /// A reply without idsite leaves this at 0.
        /// </summary>
        [JsonProperty( "idsite" )]
        public int IdSite { get; set; }

        /// <summary>
        /// GetSites skips sites whose name is null or empty.
        /// </summary>
        [JsonProperty( "name" )]
        public string? Name { get; set; }

        [JsonProperty( "main_url" )]
        public string? MainUrl { get; set; }

        [JsonProperty( "ts_created" )]
        public string? TsCreated { get; set; }

        [JsonProperty( "timezone" )]
        public string? Timezone { get; set; }

        [JsonProperty( "currency" )]
        public string? Currency { get; set; }

        [JsonProperty( "type" )]
        public string? Type { get; set; }
    }
}
