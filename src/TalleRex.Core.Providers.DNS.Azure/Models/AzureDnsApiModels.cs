/*
 * Data-transfer types that System.Text.Json maps to and from an Azure DNS record-set body. A set
 * carries Name, Type and Properties. Properties holds one TTL plus a member per record type: lists
 * for most types, single objects for CNAME and SOA. AzureDns reads and fills only the member
 * matching the set's type. JsonPropertyName fixes the wire name where present; other properties
 * follow whatever naming the serializer is configured with.
 */
using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Azure.Models
{
    // --- Record Set ---

    internal class AzureDnsRecordSet
    {
        public string? Name { get; set; }
        public string? Type { get; set; }
        public AzureDnsRecordSetProperties? Properties { get; set; }
    }

    internal class AzureDnsRecordSetProperties
    {
        /// <summary>
        /// Named "TTL" on the wire. The 3600 default applies to sets created in code and to JSON
        /// that omits TTL, and every value in the set shares it.
        /// </summary>
        [JsonPropertyName("TTL")] public int Ttl { get; set; } = 3600;
        public List<AzureARecord>?    ARecords     { get; set; }
        public List<AzureAaaaRecord>? AAAARecords  { get; set; }
        public AzureCnameRecord?      CNAMERecord  { get; set; }
        public List<AzureMxRecord>?   MXRecords    { get; set; }
        public List<AzureNsRecord>?   NSRecords    { get; set; }
        public List<AzureTxtRecord>?  TXTRecords   { get; set; }
        public List<AzureSrvRecord>?  SRVRecords   { get; set; }
        /// <summary>
        /// Given an explicit lower-camel wire name, unlike the other record-list members of this
        /// class.
        /// </summary>
        [JsonPropertyName("caaRecords")]
        public List<AzureCaaRecord>?  CaaRecords   { get; set; }
        /// <summary>
        /// AzureDns skips SOA sets when listing records, so this member is not read there.
        /// </summary>
        public AzureSoaRecord?        SOARecord    { get; set; }
        public List<AzurePtrRecord>?  PTRRecords   { get; set; }
    }

    // --- Per-type record bodies ---

    internal class AzureARecord
    {
        [JsonPropertyName("ipv4Address")] public string? IpV4Address { get; set; }
    }

    internal class AzureAaaaRecord
    {
        [JsonPropertyName("ipv6Address")] public string? IpV6Address { get; set; }
    }

    internal class AzureCnameRecord
    {
        [JsonPropertyName("cname")] public string? Cname { get; set; }
    }

    internal class AzureMxRecord
    {
        /// <summary>
        /// Carries DnsRecord.MxPriority; together with exchange it decides which MX entry a delete
        /// removes.
        /// </summary>
        [JsonPropertyName("preference")] public int    Preference { get; set; }
        [JsonPropertyName("exchange")]   public string? Exchange   { get; set; }
    }

    internal class AzureNsRecord
    {
        [JsonPropertyName("nsdname")] public string? Nsdname { get; set; }
    }

    internal class AzureTxtRecord
    {
        /// <summary>
        /// A TXT value is a list of strings; AzureDns writes one element and joins all elements
        /// when reading.
        /// </summary>
        [JsonPropertyName("value")] public List<string>? Value { get; set; }
    }

    internal class AzureSrvRecord
    {
        [JsonPropertyName("priority")] public int     Priority { get; set; }
        [JsonPropertyName("weight")]   public int     Weight   { get; set; }
        [JsonPropertyName("port")]     public int     Port     { get; set; }
        [JsonPropertyName("target")]   public string? Target   { get; set; }
    }

    internal class AzureCaaRecord
    {
        /// <summary>
        /// Flags must match exactly, while tag and value are compared without regard to case when
        /// deleting.
        /// </summary>
        [JsonPropertyName("flags")] public int     Flags { get; set; }
        [JsonPropertyName("tag")]   public string? Tag   { get; set; }
        [JsonPropertyName("value")] public string? Value { get; set; }
    }

}
