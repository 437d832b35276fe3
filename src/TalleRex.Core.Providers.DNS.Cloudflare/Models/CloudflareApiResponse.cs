using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Cloudflare.Models
{
    /// <summary>
    /// Envelope of every Cloudflare API v4 reply: the success flag, the errors when it is false,
    /// and the result.
    /// </summary>
    public class CloudflareApiResponse<T>
    {
        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("errors")]
        public List<CloudflareApiError>? Errors { get; set; }

        [JsonPropertyName("result")]
        public T? Result { get; set; }
    }
}
