/*
 * Plain data shapes that System.Text.Json fills from Azure DNS REST responses: pages of zones and
 * record sets, SOA and PTR record contents, and the error body.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Azure.Models;

internal class AzureSoaRecord
{
    [JsonPropertyName("host")] public string? Host { get; set; }
    [JsonPropertyName("email")] public string? Email { get; set; }

    [JsonPropertyName("serialNumber")] public long SerialNumber { get; set; }
    /// <summary>
    /// Per the DNS SOA format, the four timers are counted in seconds.
    /// </summary>
    [JsonPropertyName("refreshTime")] public long RefreshTime { get; set; }
    [JsonPropertyName("retryTime")] public long RetryTime { get; set; }
    [JsonPropertyName("expireTime")] public long ExpireTime { get; set; }
    [JsonPropertyName("minimumTTL")] public long MinimumTtl { get; set; }
}

internal class AzurePtrRecord
{
    [JsonPropertyName("ptrdname")] public string? Ptrdname { get; set; }
}

internal class AzureDnsRecordSetList
{
    /// <summary>
    /// Without JsonPropertyName, binding lowercase JSON keys depends on case-insensitive or
    /// camel-case serializer options.
    /// </summary>
    public List<AzureDnsRecordSet>? Value { get; set; }
    /// <summary>
    /// A non-null NextLink points to the next page of record sets.
    /// </summary>
    public string? NextLink { get; set; }
}

internal class AzureDnsZone
{
    public string? Name { get; set; }
}

internal class AzureDnsZoneList
{
    public List<AzureDnsZone>? Value { get; set; }
    public string? NextLink { get; set; }
}

internal class AzureErrorResponse
{
    public AzureErrorDetail? Error { get; set; }
}

internal class AzureErrorDetail
{
    public string? Code { get; set; }
    public string? Message { get; set; }
}
