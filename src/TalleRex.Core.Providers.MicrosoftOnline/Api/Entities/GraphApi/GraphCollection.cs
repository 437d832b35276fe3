using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi
{
    /// <summary>
    /// One page of any Graph collection: {"value": [...], "@odata.nextLink": ...}.
    /// </summary>
    public class GraphCollection<T>
    {
        [JsonProperty("value")]
        public T[] Items { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
