using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TalleRex.Core.Providers.DNS.Cloudflare.Models
{
    /// <summary>
    /// DNS Record model for Cloudflare API v4
    /// </summary>
    public class CloudflareDnsRecord
    {
        /// <summary>
        /// DNS Record Identifier
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// DNS Record Type (A, AAAA, CNAME, etc.)
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// DNS Record Name (hostname.zone or just hostname)
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Content (IP address for A/AAAA, domain for CNAME, etc.)
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; } = string.Empty;

        /// <summary>
        /// Time to live (1 = automatic, or seconds)
        /// </summary>
        [JsonPropertyName("ttl")]
        public int Ttl { get; set; } = 1;

        /// <summary>
        /// Whether this record is proxied through Cloudflare
        /// </summary>
        [JsonPropertyName("proxied")]
        public bool? Proxied { get; set; }

        /// <summary>
        /// Priority (for MX and SRV records)
        /// </summary>
        [JsonPropertyName("priority")]
        public int? Priority { get; set; }

        /// <summary>
        /// Comment / Annotation
        /// </summary>
        [JsonPropertyName("comment")]
        public string? Comment { get; set; }

        /// <summary>
        /// Structured DNS record data for advanced record types (CAA, SRV, CERT, SVCB, TLSA, etc.)
        /// </summary>
        [JsonPropertyName("data")]
        public CloudflareDnsRecordData? Data { get; set; }
    }

    /// <summary>
    /// Structured data payload for advanced Cloudflare DNS record types.
    /// All fields are optional; only the fields relevant to the record type should be populated.
    /// </summary>
    public class CloudflareDnsRecordData
    {
        // CAA / CERT / DNSKEY / TLSA / SSHFP
        [JsonPropertyName("flags")]
        public JsonElement? Flags { get; set; }

        /// <summary>
        /// CAA property tag; for CAA records the matching Value carries the tag's value.
        /// </summary>
        [JsonPropertyName("tag")]
        public string? Tag { get; set; }

        /// <summary>
        /// Shared by CAA (tag value) and SVCB/HTTPS (everything after the priority and target), so
        /// its meaning depends on the record type.
        /// </summary>
        [JsonPropertyName("value")]
        public string? Value { get; set; }

        // SRV / URI
        [JsonPropertyName("priority")]
        public int? Priority { get; set; }

        /// <summary>
        /// Relative weight among SRV or URI records of equal priority.
        /// </summary>
        [JsonPropertyName("weight")]
        public int? Weight { get; set; }

        /// <summary>
        /// SRV port; URI records leave this null.
        /// </summary>
        [JsonPropertyName("port")]
        public int? Port { get; set; }

        /// <summary>
        /// SRV/URI target host, also reused as the SVCB/HTTPS target name.
        /// </summary>
        [JsonPropertyName("target")]
        public string? Target { get; set; }

        /// <summary>
        /// SRV service label, such as "_sip".
        /// </summary>
        [JsonPropertyName("service")]
        public string? Service { get; set; }

        /// <summary>
        /// SRV protocol label, such as "_tcp".
        /// </summary>
        [JsonPropertyName("proto")]
        public string? Proto { get; set; }

        /// <summary>
        /// For SRV this holds the owner name after the service and protocol labels are removed.
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; }  // used for SRV — distinct from record-level Name

        // CERT (RFC 4398) and DS (RFC 4034)
        [JsonPropertyName("algorithm")]
        public int? Algorithm { get; set; }

        /// <summary>
        /// Key tag for CERT and DS records.
        /// </summary>
        [JsonPropertyName("key_tag")]
        public int? KeyTag { get; set; }

        /// <summary>
        /// Integer type code: the CERT certificate type or the SSHFP fingerprint type. It is
        /// separate from the record-level string Type.
        /// </summary>
        [JsonPropertyName("type")]
        public int? Type { get; set; }

        /// <summary>
        /// Base64 certificate data for CERT, or the association data for TLSA/SMIMEA.
        /// </summary>
        [JsonPropertyName("certificate")]
        public string? Certificate { get; set; }

        // DNSKEY (RFC 4034)
        [JsonPropertyName("protocol")]
        public int? Protocol { get; set; }

        /// <summary>
        /// Base64 key material for DNSKEY.
        /// </summary>
        [JsonPropertyName("public_key")]
        public string? PublicKey { get; set; }

        // DS (RFC 4034)
        [JsonPropertyName("digest")]
        public string? Digest { get; set; }

        /// <summary>
        /// Digest algorithm number for DS.
        /// </summary>
        [JsonPropertyName("digest_type")]
        public int? DigestType { get; set; }

        // TLSA / SMIMEA (RFC 6698)
        [JsonPropertyName("matching_type")]
        public int? MatchingType { get; set; }

        /// <summary>
        /// TLSA/SMIMEA selector: whether the full certificate or only its public key is matched.
        /// </summary>
        [JsonPropertyName("selector")]
        public int? Selector { get; set; }

        /// <summary>
        /// TLSA/SMIMEA certificate usage field.
        /// </summary>
        [JsonPropertyName("usage")]
        public int? Usage { get; set; }

        /// <summary>
        /// SSHFP fingerprint as hex text.
        /// </summary>
        [JsonPropertyName("fingerprint")]
        public string? Fingerprint { get; set; }

        // LOC (RFC 1876)
        [JsonPropertyName("altitude")]
        public decimal? Altitude { get; set; }

        /// <summary>
        /// LOC latitude degrees; LatDirection gives the hemisphere.
        /// </summary>
        [JsonPropertyName("lat_degrees")]
        public int? LatDegrees { get; set; }

        /// <summary>
        /// LOC hemisphere letter, N or S.
        /// </summary>
        [JsonPropertyName("lat_direction")]
        public string? LatDirection { get; set; }

        /// <summary>
        /// LOC latitude minutes.
        /// </summary>
        [JsonPropertyName("lat_minutes")]
        public int? LatMinutes { get; set; }

        /// <summary>
        /// LOC latitude seconds; decimal so fractional seconds keep their precision.
        /// </summary>
        [JsonPropertyName("lat_seconds")]
        public decimal? LatSeconds { get; set; }

        /// <summary>
        /// LOC longitude degrees.
        /// </summary>
        [JsonPropertyName("long_degrees")]
        public int? LongDegrees { get; set; }

        /// <summary>
        /// LOC hemisphere letter, E or W.
        /// </summary>
        [JsonPropertyName("long_direction")]
        public string? LongDirection { get; set; }

        /// <summary>
        /// LOC longitude minutes.
        /// </summary>
        [JsonPropertyName("long_minutes")]
        public int? LongMinutes { get; set; }

        /// <summary>
        /// LOC longitude seconds, fractional.
        /// </summary>
        [JsonPropertyName("long_seconds")]
        public decimal? LongSeconds { get; set; }

        /// <summary>
        /// LOC horizontal precision.
        /// </summary>
        [JsonPropertyName("precision_horz")]
        public decimal? PrecisionHorz { get; set; }

        /// <summary>
        /// LOC vertical precision.
        /// </summary>
        [JsonPropertyName("precision_vert")]
        public decimal? PrecisionVert { get; set; }

        /// <summary>
        /// LOC size of the located entity.
        /// </summary>
        [JsonPropertyName("size")]
        public decimal? Size { get; set; }

        // NAPTR (RFC 3403)
        [JsonPropertyName("order")]
        public int? Order { get; set; }

        /// <summary>
        /// Lower values are tried first among NAPTR records that share the same Order.
        /// </summary>
        [JsonPropertyName("preference")]
        public int? Preference { get; set; }  // NAPTR uses Order + Preference, distinct from MX/SRV Priority

        /// <summary>
        /// NAPTR substitution expression applied to the query string.
        /// </summary>
        [JsonPropertyName("regex")]
        public string? Regex { get; set; }

        /// <summary>
        /// NAPTR replacement domain, used when Regex is empty.
        /// </summary>
        [JsonPropertyName("replacement")]
        public string? Replacement { get; set; }
    }
}
