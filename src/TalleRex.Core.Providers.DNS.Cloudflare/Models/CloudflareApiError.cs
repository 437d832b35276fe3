using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Cloudflare.Models
{
    /// <summary>
    /// Error returned from Cloudflare API
    /// </summary>
    public class CloudflareApiError
    {
        /// <summary>
        /// Error code
        /// </summary>
        [JsonPropertyName("code")]
        public int Code { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; } = string.Empty;
    }
}
