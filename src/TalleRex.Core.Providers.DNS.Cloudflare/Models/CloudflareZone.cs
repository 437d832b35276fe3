using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Cloudflare.Models
{
    /// <summary>
    /// Zone as returned by the Cloudflare API v4
    /// </summary>
    public class CloudflareZone
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
    }
}
