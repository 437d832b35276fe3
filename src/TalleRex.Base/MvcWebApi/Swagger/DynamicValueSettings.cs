/*
 * Payload of an x-ms-dynamic-list extension. Its explicit JSON names take precedence over the
 * camelCase policy, and Parameters is left out of the output while null, which it stays unless a
 * dependent lookup is set.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    public class DynamicValueSettings
    {
        [JsonPropertyName("operationId")]
        public string OperationId { get; set; }

        [JsonPropertyName("itemValuePath")]
        public string ValuePath { get; set; }

        [JsonPropertyName("itemTitlePath")]
        public string ValueTitle { get; set; }

        [JsonPropertyName("parameters")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Dictionary<string, object> Parameters { get; set; }
    }
}
