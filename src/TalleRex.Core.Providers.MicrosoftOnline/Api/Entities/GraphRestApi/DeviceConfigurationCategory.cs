using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One settings catalog category; RootCategoryId names the top category it sits under.
    /// </summary>
    public class DeviceConfigurationCategory : RestApiErrorModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("rootCategoryId")]
        public string RootCategoryId { get; set; }

        [JsonProperty("parentCategoryId")]
        public string ParentCategoryId { get; set; }
    }
}
