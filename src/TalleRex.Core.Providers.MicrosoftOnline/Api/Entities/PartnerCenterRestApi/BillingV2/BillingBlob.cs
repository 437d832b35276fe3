using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2
{
    /// <summary>
    /// One file of an export, by its name under the manifest's root directory.
    /// </summary>
    public class BillingBlob
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("partitionValue")]
        public string PartitionValue { get; set; }
    }
}
