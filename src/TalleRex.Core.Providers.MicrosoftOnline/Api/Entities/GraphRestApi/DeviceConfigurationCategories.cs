using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The Intune settings catalog categories (Graph beta deviceManagement/configurationCategories).
    /// </summary>
    public class DeviceConfigurationCategories : RestApiErrorModel
    {
        [JsonProperty("value")]
        public List<DeviceConfigurationCategory> Value { get; set; } = new();
    }
}
