/*
 * Top level of a query response: the tables array, which is null when the payload omits it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class LogAnanlyticQueryResult
    {
        [JsonProperty("tables")]
        public ResultTable[] Tables { get; set; }
    }
}
