using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2
{
    /// <summary>
    /// Where an export's files are: the storage directory, the SAS token that opens it, and the
    /// gzip-compressed blobs in it.
    /// </summary>
    public class Manifest
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("schemaVersion")]
        public string SchemaVersion { get; set; }

        [JsonProperty("dataFormat")]
        public string DataFormat { get; set; }

        [JsonProperty("rootDirectory")]
        public string RootDirectory { get; set; }

        [JsonProperty("sasToken")]
        public string SasToken { get; set; }

        [JsonProperty("blobCount")]
        public int BlobCount { get; set; }

        [JsonProperty("blobs")]
        public BillingBlob[] Blobs { get; set; }
    }
}
