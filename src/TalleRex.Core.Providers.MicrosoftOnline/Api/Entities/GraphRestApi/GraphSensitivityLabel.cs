using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// security/informationProtection/sensitivityLabels (beta): one label of the tenant; a sublabel names its parent.
    /// </summary>
    public class GraphSensitivityLabel
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("name")]
        public string? Name { get; set; }
        [JsonProperty("description")]
        public string? Description { get; set; }
        [JsonProperty("color")]
        public string? Color { get; set; }
        [JsonProperty("sensitivity")]
        public int? Sensitivity { get; set; }
        [JsonProperty("tooltip")]
        public string? Tooltip { get; set; }
        [JsonProperty("isActive")]
        public bool? IsActive { get; set; }
        [JsonProperty("isAppliable")]
        public bool? IsAppliable { get; set; }
        [JsonProperty("contentFormats")]
        public List<string>? ContentFormats { get; set; }
        [JsonProperty("hasProtection")]
        public bool? HasProtection { get; set; }
        [JsonProperty("parent")]
        public GraphSensitivityLabelParent? Parent { get; set; }
    }

    public class GraphSensitivityLabelsResponse
    {
        [JsonProperty("value")]
        public List<GraphSensitivityLabel>? Value { get; set; }
    }
}
