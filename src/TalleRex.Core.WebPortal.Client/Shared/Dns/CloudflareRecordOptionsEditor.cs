/*
 * Blazor component that edits the structured fields of one DNS record, for a fixed set of record
 * types, and keeps them as JSON in a two-way-bound RecordText string. Whenever parameters arrive,
 * the nested Model is rebuilt. It is first read from the Cloudflare.Data object inside RecordText,
 * then any field still empty is filled by parsing the space-separated RecordData content where
 * that type has a parser. The render tree shows one labelled input per field of the current type,
 * and each input's change handler writes the field into the model and calls PersistAsync.
 * PersistAsync serialises the current type's fields back into RecordText, keeping unrelated JSON
 * properties, and raises RecordTextChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Domain;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TalleRex.Core.WebPortal.Client.Shared.Dns;

/// <summary>
/// Renders nothing for record types outside IsSupported. For the others, the parent supplies
/// RecordType, the stored JSON in RecordText and the record content in RecordData, and receives
/// each rewritten RecordText through RecordTextChanged. RecordData is only ever read; the component
/// never assigns it, so the content string and the JSON can disagree, and the JSON always takes
/// precedence when both hold a value.
/// </summary>
public class CloudflareRecordOptionsEditor : ComponentBase
{
    /// <summary>
    /// Flat holder for every supported type's fields, all nullable so that "not set" can be told
    /// apart from zero or an empty value. Each method works on the fields of one record type at a
    /// time, chosen by the DnsRecordType passed in. In a model built by FromRecordTextAndContent,
    /// the fields of every other type stay null. Property names are not serialised directly; each
    /// method maps them to snake_case Data keys by hand, so renaming a property changes nothing in
    /// the JSON, while renaming a key string does.
    /// </summary>
    private sealed class Model
    {
        /// <summary>
        /// CERT fields, stored under the Data keys algorithm, key_tag, type and certificate.
        /// </summary>
        public int? Cert_Algorithm { get; set; }
        public int? Cert_KeyTag { get; set; }
        public int? Cert_Type { get; set; }
        public string? Cert_Certificate { get; set; }

        /// <summary>
        /// DNSKEY fields, stored under algorithm, flags, protocol and public_key.
        /// </summary>
        public int? DnsKey_Algorithm { get; set; }
        public int? DnsKey_Flags { get; set; }
        public int? DnsKey_Protocol { get; set; }
        public string? DnsKey_PublicKey { get; set; }

        /// <summary>
        /// DS fields, stored under algorithm, digest, digest_type and key_tag.
        /// </summary>
        public int? Ds_Algorithm { get; set; }
        public string? Ds_Digest { get; set; }
        public int? Ds_DigestType { get; set; }
        public int? Ds_KeyTag { get; set; }

        /// <summary>
        /// Shared by SVCB and HTTPS records and stored under priority, target and value; Svcb_Value
        /// holds everything after the target as one string.
        /// </summary>
        public int? Svcb_Priority { get; set; }
        public string? Svcb_Target { get; set; }
        public string? Svcb_Value { get; set; }

        /// <summary>
        /// LOC fields, stored under the snake_case form of each name (lat_degrees, precision_horz
        /// and so on). Degrees and minutes are whole numbers, while seconds, altitude, size and
        /// both precisions are decimals, so fractional values survive the JSON round trip. The two
        /// direction fields are set in the editor from the dropdown keys.
        /// </summary>
        public decimal? Loc_Altitude { get; set; }
        public int? Loc_LatDegrees { get; set; }
        public string? Loc_LatDirection { get; set; }
        public int? Loc_LatMinutes { get; set; }
        public decimal? Loc_LatSeconds { get; set; }
        public int? Loc_LongDegrees { get; set; }
        public string? Loc_LongDirection { get; set; }
        public int? Loc_LongMinutes { get; set; }
        public decimal? Loc_LongSeconds { get; set; }
        public decimal? Loc_PrecisionHorz { get; set; }
        public decimal? Loc_PrecisionVert { get; set; }
        public decimal? Loc_Size { get; set; }

        /// <summary>
        /// NAPTR fields, stored under flags, order, preference, regex, replacement and service;
        /// they are filled only from JSON, never from record content.
        /// </summary>
        public string? Naptr_Flags { get; set; }
        public int? Naptr_Order { get; set; }
        public int? Naptr_Preference { get; set; }
        public string? Naptr_Regex { get; set; }
        public string? Naptr_Replacement { get; set; }
        public string? Naptr_Service { get; set; }

        /// <summary>
        /// Shared by TLSA and SMIMEA records and stored under certificate, matching_type, selector
        /// and usage.
        /// </summary>
        public string? Tlsa_Certificate { get; set; }
        public int? Tlsa_MatchingType { get; set; }
        public int? Tlsa_Selector { get; set; }
        public int? Tlsa_Usage { get; set; }

        /// <summary>
        /// SSHFP fields, stored under algorithm, fingerprint and type.
        /// </summary>
        public int? Sshfp_Algorithm { get; set; }
        public string? Sshfp_Fingerprint { get; set; }
        public int? Sshfp_Type { get; set; }

        /// <summary>
        /// URI fields, stored under priority, target and weight.
        /// </summary>
        public int? Uri_Priority { get; set; }
        public string? Uri_Target { get; set; }
        public int? Uri_Weight { get; set; }

        /// <summary>
        /// Builds a model for recordType in two passes. The JSON pass sets fields from recordText,
        /// then the content pass fills from recordData only the fields that are still null, so JSON
        /// values always win over content values. Null, empty or whitespace input for either
        /// argument skips that pass. With both missing, the result is a model with every field
        /// null; the method never returns null and never throws for bad input.
        /// </summary>
        public static Model FromRecordTextAndContent(DnsRecordType recordType, string? recordText, string? recordData)
        {
            var m = new Model();

            if (!string.IsNullOrWhiteSpace(recordText))
            {
                try
                {
                    // Any failure while reading the JSON is swallowed by the empty catch. This
                    // covers malformed text, and also a root or Cloudflare value that is not an
                    // object, because TryGetProperty throws on non-object elements. In those cases
                    // the JSON pass contributes nothing and the content pass still runs.
                    using var doc = JsonDocument.Parse(recordText);
                    // Only an object at Cloudflare.Data is used; a missing Data key, or one
                    // holding an array or null, contributes nothing. Example:
                    // {"Cloudflare":{"Data":{"priority":10}}} for a URI record sets Uri_Priority
                    // to 10 and leaves weight and target null for the content pass.
                    if (doc.RootElement.TryGetProperty("Cloudflare", out var cf) &&
                        cf.TryGetProperty("Data", out var data) &&
                        data.ValueKind == JsonValueKind.Object)
                    {
                        ApplyDataJson(recordType, data, m);
                    }
                }
                catch { }
            }

            if (!string.IsNullOrWhiteSpace(recordData))
            {
                // The content is trimmed first so that leading or trailing spaces do not shift the
                // space-based tokens in the merge; whitespace-only content never reaches it.
                MergeRecordContent(recordType, recordData.Trim(), m);
            }

            // The model is a new instance on every call, so nothing from an earlier model carries
            // over.
            return m;
        }

        /// <summary>
        /// Copies the known keys for rt out of the Data object. Each getter returns null for a key
        /// that is absent or has the wrong JSON kind, so a partly filled or mistyped Data object
        /// yields a partly filled model rather than an error. Keys that are not listed for rt are
        /// ignored, and record types without a case set nothing.
        /// </summary>
        private static void ApplyDataJson(DnsRecordType rt, JsonElement data, Model m)
        {
            switch (rt)
            {
                case DnsRecordType.SSHFP:
                    m.Sshfp_Algorithm = GetInt32(data, "algorithm");
                    m.Sshfp_Fingerprint = GetString(data, "fingerprint");
                    m.Sshfp_Type = GetInt32(data, "type");
                    break;
                case DnsRecordType.URI:
                    m.Uri_Priority = GetInt32(data, "priority");
                    m.Uri_Weight = GetInt32(data, "weight");
                    m.Uri_Target = GetString(data, "target");
                    break;
                // SVCB and HTTPS share one set of model fields and keys, so Data written for one
                // of them is read back unchanged as the other.
                case DnsRecordType.SVCB:
                case DnsRecordType.HTTPS:
                    m.Svcb_Priority = GetInt32(data, "priority");
                    m.Svcb_Target = GetString(data, "target");
                    m.Svcb_Value = GetString(data, "value");
                    break;
                case DnsRecordType.CERT:
                    m.Cert_Algorithm = GetInt32(data, "algorithm");
                    m.Cert_KeyTag = GetInt32(data, "key_tag");
                    m.Cert_Type = GetInt32(data, "type");
                    m.Cert_Certificate = GetString(data, "certificate");
                    break;
                case DnsRecordType.DNSKEY:
                    m.DnsKey_Algorithm = GetInt32(data, "algorithm");
                    m.DnsKey_Flags = GetInt32(data, "flags");
                    m.DnsKey_Protocol = GetInt32(data, "protocol");
                    m.DnsKey_PublicKey = GetString(data, "public_key");
                    break;
                case DnsRecordType.DS:
                    m.Ds_Algorithm = GetInt32(data, "algorithm");
                    m.Ds_Digest = GetString(data, "digest");
                    m.Ds_DigestType = GetInt32(data, "digest_type");
                    m.Ds_KeyTag = GetInt32(data, "key_tag");
                    break;
                // TLSA and SMIMEA likewise share fields and keys.
                case DnsRecordType.TLSA:
                case DnsRecordType.SMIMEA:
                    m.Tlsa_Certificate = GetString(data, "certificate");
                    m.Tlsa_MatchingType = GetInt32(data, "matching_type");
                    m.Tlsa_Selector = GetInt32(data, "selector");
                    m.Tlsa_Usage = GetInt32(data, "usage");
                    break;
                case DnsRecordType.NAPTR:
                    m.Naptr_Flags = GetString(data, "flags");
                    m.Naptr_Order = GetInt32(data, "order");
                    m.Naptr_Preference = GetInt32(data, "preference");
                    m.Naptr_Regex = GetString(data, "regex");
                    m.Naptr_Replacement = GetString(data, "replacement");
                    m.Naptr_Service = GetString(data, "service");
                    break;
                // LOC reads seconds, altitude, size and the precisions through GetDecimal. A
                // fractional value stored under a degrees or minutes key reads as null, because
                // GetInt32 accepts only whole numbers.
                case DnsRecordType.LOC:
                    m.Loc_Altitude = GetDecimal(data, "altitude");
                    m.Loc_LatDegrees = GetInt32(data, "lat_degrees");
                    m.Loc_LatDirection = GetString(data, "lat_direction");
                    m.Loc_LatMinutes = GetInt32(data, "lat_minutes");
                    m.Loc_LatSeconds = GetDecimal(data, "lat_seconds");
                    m.Loc_LongDegrees = GetInt32(data, "long_degrees");
                    m.Loc_LongDirection = GetString(data, "long_direction");
                    m.Loc_LongMinutes = GetInt32(data, "long_minutes");
                    m.Loc_LongSeconds = GetDecimal(data, "long_seconds");
                    m.Loc_PrecisionHorz = GetDecimal(data, "precision_horz");
                    m.Loc_PrecisionVert = GetDecimal(data, "precision_vert");
                    m.Loc_Size = GetDecimal(data, "size");
                    break;
            }
        }

        /// <summary>
        /// Returns the property as an int only when it exists, is a JSON number and is a whole
        /// number that fits in Int32; otherwise it returns null. For example, 7 gives 7, while 7.5,
        /// 3000000000 and the string "7" all give null.
        /// </summary>
        private static int? GetInt32(JsonElement e, string name)
            => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number
                ? v.TryGetInt32(out var x) ? x : null
                : (int?)null;

        /// <summary>
        /// Same rules as GetInt32 but for decimal, so 12.345 gives 12.345. A number outside
        /// decimal's range, or a string such as "12.3", gives null.
        /// </summary>
        private static decimal? GetDecimal(JsonElement e, string name)
            => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number
                ? v.TryGetDecimal(out var x) ? x : null
                : (decimal?)null;

        /// <summary>
        /// Returns the text only for a JSON string; numbers, booleans, JSON null and missing keys
        /// give null. An empty string comes back as an empty string, not null.
        /// </summary>
        private static string? GetString(JsonElement e, string name)
            => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        /// <summary>
        /// Fills gaps in m from the trimmed record content, for the types whose content has a
        /// space-separated layout. Each case exits early when every field of that type is already
        /// set. Otherwise it assigns parsed values only to fields that are still null, so values
        /// from the JSON pass are never overwritten. Content that does not match the expected
        /// layout leaves m unchanged. NAPTR, LOC and any other type are not parsed at all.
        /// </summary>
        private static void MergeRecordContent(DnsRecordType recordType, string content, Model m)
        {
            switch (recordType)
            {
                case DnsRecordType.SSHFP:
                    // Parsing is skipped only when all three SSHFP fields are present. A
                    // fingerprint that is set but blank does not count as present, but the ??=
                    // below still keeps it, because it is not null.
                    if (m.Sshfp_Algorithm.HasValue && m.Sshfp_Type.HasValue && !string.IsNullOrWhiteSpace(m.Sshfp_Fingerprint))
                        break;
                    // The expected layout is algorithm, type, fingerprint. For example, "4 2 abcd
                    // 1234" gives algorithm 4, type 2 and fingerprint "abcd 1234"; everything
                    // after the second number, inner spaces included, becomes the fingerprint.
                    if (TrySplit3Ints1Rest(content, out var algS, out var typeH, out var fpS))
                    {
                        // Each field is filled on its own. A JSON algorithm of 1 combined with
                        // content "4 2 abcd" keeps algorithm 1 but takes type 2 and fingerprint
                        // "abcd".
                        m.Sshfp_Algorithm ??= algS;
                        m.Sshfp_Type ??= typeH;
                        m.Sshfp_Fingerprint ??= fpS;
                    }
                    break;
                case DnsRecordType.URI:
                    if (m.Uri_Priority.HasValue && m.Uri_Weight.HasValue && !string.IsNullOrWhiteSpace(m.Uri_Target))
                        break;
                    // The expected layout is priority, weight, target. For example, "10 1
                    // target-text" gives priority 10, weight 1 and target "target-text".
                    if (TrySplit3Ints1Rest(content, out var preU, out var wU, out var rest))
                    {
                        m.Uri_Priority ??= preU;
                        m.Uri_Weight ??= wU;
                        m.Uri_Target ??= rest;
                    }
                    break;
                case DnsRecordType.SVCB:
                case DnsRecordType.HTTPS:
                    // The early exit needs a priority plus a non-blank target and value.
                    if (m.Svcb_Priority.HasValue && !string.IsNullOrWhiteSpace(m.Svcb_Target) && !string.IsNullOrWhiteSpace(m.Svcb_Value))
                        break;
                    // The split yields at most three tokens, so the value keeps its inner spaces.
                    // For example, "1 . alpn=h2 port=443" gives priority 1, target "." and value
                    // "alpn=h2 port=443".
                    var parts = content.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    // Fewer than three tokens, or a first token that is not an integer, leaves the
                    // model unchanged; the target and value tokens are not checked.
                    if (parts.Length < 3 || !int.TryParse(parts[0], out var pri))
                        break;
                    m.Svcb_Priority ??= pri;
                    m.Svcb_Target ??= parts[1];
                    m.Svcb_Value ??= parts[2];
                    break;
                case DnsRecordType.CERT:
                    // Parsing is skipped only when all four CERT fields are present, with a
                    // non-blank certificate.
                    if (m.Cert_Algorithm.HasValue && m.Cert_KeyTag.HasValue && m.Cert_Type.HasValue && !string.IsNullOrWhiteSpace(m.Cert_Certificate))
                        break;
                    // Three leading integers, then the certificate body as one string. The first
                    // integer goes to the type field, the second to the key tag and the third
                    // to the algorithm.
                    if (TrySplit4Ints2Rest(content, out var cType, out var cKT, out var cA, out var cCert))
                    {
                        m.Cert_Algorithm ??= cA;
                        m.Cert_KeyTag ??= cKT;
                        m.Cert_Type ??= cType;
                        m.Cert_Certificate ??= cCert;
                    }
                    break;
                case DnsRecordType.DNSKEY:
                    if (m.DnsKey_Flags.HasValue && m.DnsKey_Protocol.HasValue && m.DnsKey_Algorithm.HasValue && !string.IsNullOrWhiteSpace(m.DnsKey_PublicKey))
                        break;
                    // DNSKEY content is read as flags, protocol, algorithm, then the key. For
                    // example, "257 3 13 abc def" gives flags 257, protocol 3, algorithm 13 and
                    // public key "abc def".
                    if (TrySplit4Ints2Rest(content, out var dF, out var dP, out var dA, out var dPub))
                    {
                        m.DnsKey_Flags ??= dF;
                        m.DnsKey_Protocol ??= dP;
                        m.DnsKey_Algorithm ??= dA;
                        m.DnsKey_PublicKey ??= dPub;
                    }
                    break;
                case DnsRecordType.DS:
                    if (m.Ds_KeyTag.HasValue && m.Ds_Algorithm.HasValue && m.Ds_DigestType.HasValue && !string.IsNullOrWhiteSpace(m.Ds_Digest))
                        break;
                    // DS content is read as key tag, algorithm, digest type, then the digest. For
                    // example, "12345 13 2 ABCDEF" gives key tag 12345, algorithm 13, digest type
                    // 2 and digest "ABCDEF".
                    if (TrySplit4Ints2Rest(content, out var dsKT, out var dsAlg, out var dsDT, out var dsD))
                    {
                        m.Ds_KeyTag ??= dsKT;
                        m.Ds_Algorithm ??= dsAlg;
                        m.Ds_DigestType ??= dsDT;
                        m.Ds_Digest ??= dsD;
                    }
                    break;
                case DnsRecordType.TLSA:
                case DnsRecordType.SMIMEA:
                    if (m.Tlsa_Usage.HasValue && m.Tlsa_Selector.HasValue && m.Tlsa_MatchingType.HasValue && !string.IsNullOrWhiteSpace(m.Tlsa_Certificate))
                        break;
                    // TLSA and SMIMEA content is read as usage, selector, matching type, then the
                    // certificate data. For example, "3 1 1 ab cd" gives usage 3, selector 1,
                    // matching type 1 and certificate "ab cd".
                    if (TrySplit4Ints2Rest(content, out var tU, out var tS, out var tMT, out var tCert))
                    {
                        m.Tlsa_Usage ??= tU;
                        m.Tlsa_Selector ??= tS;
                        m.Tlsa_MatchingType ??= tMT;
                        m.Tlsa_Certificate ??= tCert;
                    }
                    break;
                // NAPTR and LOC have no content parser, so their fields come only from the JSON
                // pass and stay empty when RecordText has no Data for them.
                case DnsRecordType.NAPTR:
                case DnsRecordType.LOC:
                    break;
            }
        }

        /// <summary>
        /// Parses content laid out as three integers followed by free text. On success, a, b and c
        /// hold the integers and rest holds everything after the third token, which is never null.
        /// On failure it returns false with rest null; the integers must then be ignored, because
        /// some may already be assigned.
        /// </summary>
        internal static bool TrySplit4Ints2Rest(string s, out int a, out int b, out int c, out string? rest)
        {
            a = 0;
            b = 0;
            c = 0;
            rest = null;
            // A count of 4 makes the fourth element hold the unsplit remainder of the string, and
            // RemoveEmptyEntries drops empty tokens. For example, "1 2 3 x y" gives 1, 2, 3 and "x
            // y". Only the space character separates tokens, so a tab stays inside a token.
            var t = s.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < 4)
                return false;
            // int.TryParse uses the current culture's integer rules. A leading sign is accepted,
            // so "-1" parses, while "1.0" or a hexadecimal string fails the whole parse.
            if (!int.TryParse(t[0], out a) || !int.TryParse(t[1], out b) || !int.TryParse(t[2], out c))
                return false;
            rest = t[3];
            return true;
        }

        /// <summary>
        /// Variant with two integers. For example, "10 5 rest of text" gives 10, 5 and "rest of
        /// text". Fewer than three tokens, or a non-integer in either of the first two tokens,
        /// returns false with rest null.
        /// </summary>
        internal static bool TrySplit3Ints1Rest(string s, out int a, out int b, out string? rest)
        {
            a = 0;
            b = 0;
            rest = null;
            var t = s.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < 3)
                return false;
            if (!int.TryParse(t[0], out a) || !int.TryParse(t[1], out b))
                return false;
            rest = t[2];
            return true;
        }

        /// <summary>
        /// Serialises this model's fields for recordType into existingText's JSON and returns the
        /// new compact string. The existing root object and its Cloudflare object are reused, so
        /// any other properties they carry survive. Data, however, is rebuilt from scratch: keys
        /// from a previous Data object, including ones written for another record type, are
        /// dropped. For every supported type, Version is set to 1.
        /// </summary>
        public string ToRecordText(DnsRecordType recordType, string? existingText)
        {
            JsonObject root;
            try
            {
                // Empty text, unparsable text and JSON whose root is not an object (for example an
                // array) all start from an empty object, which discards that text.
                root = string.IsNullOrWhiteSpace(existingText)
                    ? new JsonObject()
                    : (JsonNode.Parse(existingText) as JsonObject) ?? new JsonObject();
            }
            catch
            {
                root = new JsonObject();
            }

            // Overwrites any existing Version value, or adds the key after the existing properties
            // if it was absent.
            root["Version"] = 1;
            // A Cloudflare value that is missing or not an object is replaced by a new empty
            // object; an existing object is kept with its other properties.
            var cfRoot = root["Cloudflare"] as JsonObject ?? new JsonObject();
            var cf = cfRoot;
            root["Cloudflare"] = cf;

            // Each case assigns every field of the type, nulls included. JsonNode's implicit
            // conversions turn a null int?, decimal? or string into a null node, which the loop
            // below removes.
            var data = new JsonObject();

            switch (recordType)
            {
                case DnsRecordType.SSHFP:
                    data["algorithm"] = Sshfp_Algorithm;
                    data["fingerprint"] = Sshfp_Fingerprint;
                    data["type"] = Sshfp_Type;
                    break;
                case DnsRecordType.URI:
                    data["priority"] = Uri_Priority;
                    data["weight"] = Uri_Weight;
                    data["target"] = Uri_Target;
                    break;
                case DnsRecordType.SVCB:
                case DnsRecordType.HTTPS:
                    data["priority"] = Svcb_Priority;
                    data["target"] = Svcb_Target;
                    data["value"] = Svcb_Value;
                    break;
                case DnsRecordType.CERT:
                    data["algorithm"] = Cert_Algorithm;
                    data["key_tag"] = Cert_KeyTag;
                    data["type"] = Cert_Type;
                    data["certificate"] = Cert_Certificate;
                    break;
                case DnsRecordType.DNSKEY:
                    data["algorithm"] = DnsKey_Algorithm;
                    data["flags"] = DnsKey_Flags;
                    data["protocol"] = DnsKey_Protocol;
                    data["public_key"] = DnsKey_PublicKey;
                    break;
                case DnsRecordType.DS:
                    data["algorithm"] = Ds_Algorithm;
                    data["digest"] = Ds_Digest;
                    data["digest_type"] = Ds_DigestType;
                    data["key_tag"] = Ds_KeyTag;
                    break;
                case DnsRecordType.TLSA:
                case DnsRecordType.SMIMEA:
                    data["certificate"] = Tlsa_Certificate;
                    data["matching_type"] = Tlsa_MatchingType;
                    data["selector"] = Tlsa_Selector;
                    data["usage"] = Tlsa_Usage;
                    break;
                case DnsRecordType.NAPTR:
                    data["flags"] = Naptr_Flags;
                    data["order"] = Naptr_Order;
                    data["preference"] = Naptr_Preference;
                    data["regex"] = Naptr_Regex;
                    data["replacement"] = Naptr_Replacement;
                    data["service"] = Naptr_Service;
                    break;
                case DnsRecordType.LOC:
                    data["altitude"] = Loc_Altitude;
                    data["lat_degrees"] = Loc_LatDegrees;
                    data["lat_direction"] = Loc_LatDirection;
                    data["lat_minutes"] = Loc_LatMinutes;
                    data["lat_seconds"] = Loc_LatSeconds;
                    data["long_degrees"] = Loc_LongDegrees;
                    data["long_direction"] = Loc_LongDirection;
                    data["long_minutes"] = Loc_LongMinutes;
                    data["long_seconds"] = Loc_LongSeconds;
                    data["precision_horz"] = Loc_PrecisionHorz;
                    data["precision_vert"] = Loc_PrecisionVert;
                    data["size"] = Loc_Size;
                    break;
                // Any other record type gets back the incoming text as it was, without Version,
                // because the changes made to root are discarded.
                default:
                    return existingText!;
            }

            // Strip nulls
            foreach (var kvp in data.ToList())
            {
                // The loop walks a ToList snapshot, so entries can be removed from data while
                // iterating.
                var k = kvp.Key;
                var v = kvp.Value;
                // Null entries come from the unset model fields assigned above.
                if (v == null)
                {
                    data.Remove(k);
                    continue;
                }

                // Blank strings are treated like nulls: a fingerprint of "  " is removed. Numeric
                // zeros stay, so usage 0 is written as 0.
                if (v is JsonValue jv && jv.TryGetValue<string>(out var s) && string.IsNullOrWhiteSpace(s))
                {
                    data.Remove(k);
                }
            }

            // When nothing is left, the Data key is removed entirely rather than written as an
            // empty object.
            if (data.Count == 0)
            {
                cf.Remove("Data");
            }
            else
            {
                cf["Data"] = data;
            }

            // Example: with no existing text and an SSHFP model holding only algorithm 4, the
            // result is {"Version":1,"Cloudflare":{"Data":{"algorithm":4}}}.
            return root.ToJsonString(new JsonSerializerOptions { WriteIndented = false });
        }
    }

    /// <summary>
    /// Latitude direction choices for the LOC dropdown; the selected key reaches Loc_LatDirection
    /// through SelectedKeyChanged.
    /// </summary>
    private static readonly List<DropdownItem<string>> LocLatDirectionItems = new()
    {
        new("N", "North"),
        new("S", "South")
    };

    /// <summary>
    /// Longitude direction choices, feeding Loc_LongDirection the same way.
    /// </summary>
    private static readonly List<DropdownItem<string>> LocLongDirectionItems = new()
    {
        new("E", "East"),
        new("W", "West")
    };

    /// <summary>
    /// Selects which fields are parsed, shown and written. A change is picked up by
    /// OnParametersSet, which rebuilds the model for the new type.
    /// </summary>
    [Parameter] public DnsRecordType RecordType { get; set; }
    /// <summary>
    /// JSON text that holds the structured values under Cloudflare.Data. PersistAsync also assigns
    /// it locally, so the next edit builds on the latest written text.
    /// </summary>
    [Parameter] public string? RecordText { get; set; }
    /// <summary>
    /// Record content that is used only to fill fields the JSON does not supply; the component
    /// never changes it.
    /// </summary>
    [Parameter] public string? RecordData { get; set; }
    [Parameter] public EventCallback<string?> RecordTextChanged { get; set; }

    /// <summary>
    /// The eleven record types that have model fields and a render branch. This one list gates
    /// model creation, rendering and, through a null model, persisting.
    /// </summary>
    private bool IsSupported =>
        RecordType is DnsRecordType.SSHFP or DnsRecordType.URI or DnsRecordType.SVCB or DnsRecordType.HTTPS
            or DnsRecordType.CERT or DnsRecordType.DNSKEY or DnsRecordType.DS or DnsRecordType.TLSA or DnsRecordType.SMIMEA
            or DnsRecordType.NAPTR or DnsRecordType.LOC;

    /// <summary>
    /// Null exactly when RecordType is unsupported; otherwise it is rebuilt on each parameter
    /// update and changed in place by the input callbacks.
    /// </summary>
    private Model? _model;

    /// <summary>
    /// Runs before each render that follows a parameter update, so the model matches the current
    /// RecordType, RecordText and RecordData. Because the model is rebuilt from scratch each time,
    /// a field that is absent from the JSON, such as one cleared to blank and stripped, is filled
    /// again from RecordData whenever that content parses for the type.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (!IsSupported)
        {
            _model = null;
            return;
        }

        _model = Model.FromRecordTextAndContent(RecordType, RecordText, RecordData);
    }

    /// <summary>
    /// Writes the model into RecordText and notifies the parent. Every input's change handler calls
    /// it after updating its model field, and the dropdowns reach it through
    /// PersistAsyncFromDropdown. It does nothing when there is no model, which is the case for
    /// unsupported types.
    /// </summary>
    private async Task PersistAsync()
    {
        if (_model == null)
        {
            return;
        }

        // Passing the current RecordText as the base keeps the JSON properties outside
        // Cloudflare.Data that were already stored.
        RecordText = _model.ToRecordText(RecordType, RecordText);
        // InvokeAsync on an unassigned callback completes without doing anything, so the component
        // also works when nothing is bound to RecordTextChanged.
        await RecordTextChanged.InvokeAsync(RecordText);
    }

    /// <summary>
    /// Adapts PersistAsync to the dropdown's OnItemSelected signature. The chosen item is ignored
    /// because the direction is read from the model, which SelectedKeyChanged updates.
    /// </summary>
    private Task PersistAsyncFromDropdown(DropdownItem<string> _) => PersistAsync();

    /// <summary>
    /// Builds the markup by hand: a bordered box containing one grid row, which holds the branch of
    /// labelled inputs for the current RecordType, and nothing at all for unsupported types. Each
    /// sequence number is a fixed literal tied to its place in the code, which Blazor's diffing
    /// relies on. New frames therefore need their own unique, unchanging numbers in source order,
    /// never computed ones. The _model! uses rely on OnParametersSet having set the model whenever
    /// IsSupported is true.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (IsSupported)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "border rounded p-2");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "row g-2");
            // CERT shows three number inputs in third-width columns, then a full-width, three-row
            // text area for the certificate.
            if (RecordType == DnsRecordType.CERT)
            {
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(6);
                __builder.AddComponentParameter(7, "Label", "Algorithm");
                __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // Every input follows this pattern. Value shows the model field, and
                    // ValueChanged stores the new value and then persists all fields of the type,
                    // so each change the input reports produces a new RecordText. The trailing
                    // argument to CreateInferred only lets the compiler infer the value type.
                    __builder2.OpenComponent<NumberInput<int?>>(9);
                    __builder2.AddComponentParameter(10, "Min", 0);
                    __builder2.AddComponentParameter(11, "Value", _model!.Cert_Algorithm);
                    __builder2.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Cert_Algorithm = __value;
                        return PersistAsync();
                    }, _model.Cert_Algorithm));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                // Whitespace text between columns, emitted as its own markup frame with its own
                // sequence number.
                __builder.AddMarkupContent(13, "\r\n                ");
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(16);
                __builder.AddComponentParameter(17, "Label", "Key Tag");
                __builder.AddAttribute(18, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(19);
                    __builder2.AddComponentParameter(20, "Min", 0);
                    __builder2.AddComponentParameter(21, "Value", _model!.Cert_KeyTag);
                    __builder2.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Cert_KeyTag = __value;
                        return PersistAsync();
                    }, _model.Cert_KeyTag));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(23, "\r\n                ");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(26);
                __builder.AddComponentParameter(27, "Label", "Type");
                __builder.AddAttribute(28, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(29);
                    __builder2.AddComponentParameter(30, "Min", 0);
                    __builder2.AddComponentParameter(31, "Value", _model!.Cert_Type);
                    __builder2.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Cert_Type = __value;
                        return PersistAsync();
                    }, _model.Cert_Type));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(33, "\r\n                ");
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(36);
                __builder.AddComponentParameter(37, "Label", "Certificate");
                __builder.AddAttribute(38, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(39);
                    __builder2.AddComponentParameter(40, "Rows", 3);
                    __builder2.AddComponentParameter(41, "Value", _model!.Cert_Certificate);
                    // Text areas report a non-nullable string. An empty string stored here is
                    // dropped again when ToRecordText strips blank values.
                    __builder2.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Cert_Certificate = __value;
                        return PersistAsync();
                    }, _model.Cert_Certificate));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.DNSKEY)
            {
                // DNSKEY shows algorithm, flags and protocol as numbers, then the public key in a
                // text area. This display order differs from the content order (flags, protocol,
                // algorithm) that MergeRecordContent parses.
                __builder.OpenElement(43, "div");
                __builder.AddAttribute(44, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(45);
                __builder.AddComponentParameter(46, "Label", "Algorithm");
                __builder.AddAttribute(47, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(48);
                    __builder2.AddComponentParameter(49, "Min", 0);
                    __builder2.AddComponentParameter(50, "Value", _model!.DnsKey_Algorithm);
                    __builder2.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.DnsKey_Algorithm = __value;
                        return PersistAsync();
                    }, _model.DnsKey_Algorithm));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(52, "\r\n                ");
                __builder.OpenElement(53, "div");
                __builder.AddAttribute(54, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(55);
                __builder.AddComponentParameter(56, "Label", "Flags");
                __builder.AddAttribute(57, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(58);
                    __builder2.AddComponentParameter(59, "Min", 0);
                    __builder2.AddComponentParameter(60, "Value", _model!.DnsKey_Flags);
                    __builder2.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.DnsKey_Flags = __value;
                        return PersistAsync();
                    }, _model.DnsKey_Flags));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(62, "\r\n                ");
                __builder.OpenElement(63, "div");
                __builder.AddAttribute(64, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(65);
                __builder.AddComponentParameter(66, "Label", "Protocol");
                __builder.AddAttribute(67, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(68);
                    __builder2.AddComponentParameter(69, "Min", 0);
                    __builder2.AddComponentParameter(70, "Value", _model!.DnsKey_Protocol);
                    __builder2.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.DnsKey_Protocol = __value;
                        return PersistAsync();
                    }, _model.DnsKey_Protocol));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(72, "\r\n                ");
                __builder.OpenElement(73, "div");
                __builder.AddAttribute(74, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(75);
                __builder.AddComponentParameter(76, "Label", "Public Key");
                __builder.AddAttribute(77, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(78);
                    __builder2.AddComponentParameter(79, "Rows", 3);
                    __builder2.AddComponentParameter(80, "Value", _model!.DnsKey_PublicKey);
                    __builder2.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.DnsKey_PublicKey = __value;
                        return PersistAsync();
                    }, _model.DnsKey_PublicKey));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.DS)
            {
                // DS shows algorithm, digest type and key tag, then the digest in a two-row text
                // area.
                __builder.OpenElement(82, "div");
                __builder.AddAttribute(83, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(84);
                __builder.AddComponentParameter(85, "Label", "Algorithm");
                __builder.AddAttribute(86, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(87);
                    __builder2.AddComponentParameter(88, "Min", 0);
                    __builder2.AddComponentParameter(89, "Value", _model!.Ds_Algorithm);
                    __builder2.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Ds_Algorithm = __value;
                        return PersistAsync();
                    }, _model.Ds_Algorithm));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(91, "\r\n                ");
                __builder.OpenElement(92, "div");
                __builder.AddAttribute(93, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(94);
                __builder.AddComponentParameter(95, "Label", "Digest Type");
                __builder.AddAttribute(96, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(97);
                    __builder2.AddComponentParameter(98, "Min", 0);
                    __builder2.AddComponentParameter(99, "Value", _model!.Ds_DigestType);
                    __builder2.AddComponentParameter(100, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Ds_DigestType = __value;
                        return PersistAsync();
                    }, _model.Ds_DigestType));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(101, "\r\n                ");
                __builder.OpenElement(102, "div");
                __builder.AddAttribute(103, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(104);
                __builder.AddComponentParameter(105, "Label", "Key Tag");
                __builder.AddAttribute(106, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(107);
                    __builder2.AddComponentParameter(108, "Min", 0);
                    __builder2.AddComponentParameter(109, "Value", _model!.Ds_KeyTag);
                    __builder2.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Ds_KeyTag = __value;
                        return PersistAsync();
                    }, _model.Ds_KeyTag));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(111, "\r\n                ");
                __builder.OpenElement(112, "div");
                __builder.AddAttribute(113, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(114);
                __builder.AddComponentParameter(115, "Label", "Digest");
                __builder.AddAttribute(116, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(117);
                    __builder2.AddComponentParameter(118, "Rows", 2);
                    __builder2.AddComponentParameter(119, "Value", _model!.Ds_Digest);
                    __builder2.AddComponentParameter(120, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Ds_Digest = __value;
                        return PersistAsync();
                    }, _model.Ds_Digest));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.HTTPS || RecordType == DnsRecordType.SVCB)
            {
                // SVCB and HTTPS share this branch and the same model fields: a narrow priority
                // column, a wide target column and a full-width value text area.
                __builder.OpenElement(121, "div");
                __builder.AddAttribute(122, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(123);
                __builder.AddComponentParameter(124, "Label", "Priority");
                __builder.AddAttribute(125, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(126);
                    __builder2.AddComponentParameter(127, "Min", 0);
                    __builder2.AddComponentParameter(128, "Value", _model!.Svcb_Priority);
                    __builder2.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Svcb_Priority = __value;
                        return PersistAsync();
                    }, _model.Svcb_Priority));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(130, "\r\n                ");
                __builder.OpenElement(131, "div");
                __builder.AddAttribute(132, "class", "col-md-9");
                __builder.OpenComponent<EditorWithLabel>(133);
                __builder.AddComponentParameter(134, "Label", "Target");
                __builder.AddAttribute(135, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(136);
                    __builder2.AddAttribute(137, "class", "form-control");
                    __builder2.AddComponentParameter(138, "Value", _model!.Svcb_Target);
                    __builder2.AddComponentParameter(139, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Svcb_Target = __value;
                        return PersistAsync();
                    }, _model.Svcb_Target));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(140, "\r\n                ");
                __builder.OpenElement(141, "div");
                __builder.AddAttribute(142, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(143);
                __builder.AddComponentParameter(144, "Label", "Value");
                __builder.AddAttribute(145, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(146);
                    __builder2.AddComponentParameter(147, "Rows", 2);
                    __builder2.AddComponentParameter(148, "Value", _model!.Svcb_Value);
                    __builder2.AddComponentParameter(149, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Svcb_Value = __value;
                        return PersistAsync();
                    }, _model.Svcb_Value));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.NAPTR)
            {
                // NAPTR shows order, preference, flags and service in quarter-width columns, then
                // regex and replacement side by side. These values exist only in the JSON, since
                // no content parser fills them.
                __builder.OpenElement(150, "div");
                __builder.AddAttribute(151, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(152);
                __builder.AddComponentParameter(153, "Label", "Order");
                __builder.AddAttribute(154, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(155);
                    __builder2.AddComponentParameter(156, "Min", 0);
                    __builder2.AddComponentParameter(157, "Value", _model!.Naptr_Order);
                    __builder2.AddComponentParameter(158, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Naptr_Order = __value;
                        return PersistAsync();
                    }, _model.Naptr_Order));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(159, "\r\n                ");
                __builder.OpenElement(160, "div");
                __builder.AddAttribute(161, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(162);
                __builder.AddComponentParameter(163, "Label", "Preference");
                __builder.AddAttribute(164, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(165);
                    __builder2.AddComponentParameter(166, "Min", 0);
                    __builder2.AddComponentParameter(167, "Value", _model!.Naptr_Preference);
                    __builder2.AddComponentParameter(168, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Naptr_Preference = __value;
                        return PersistAsync();
                    }, _model.Naptr_Preference));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(169, "\r\n                ");
                __builder.OpenElement(170, "div");
                __builder.AddAttribute(171, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(172);
                __builder.AddComponentParameter(173, "Label", "Flags");
                __builder.AddAttribute(174, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(175);
                    __builder2.AddAttribute(176, "class", "form-control");
                    __builder2.AddComponentParameter(177, "Value", _model!.Naptr_Flags);
                    __builder2.AddComponentParameter(178, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Naptr_Flags = __value;
                        return PersistAsync();
                    }, _model.Naptr_Flags));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(179, "\r\n                ");
                __builder.OpenElement(180, "div");
                __builder.AddAttribute(181, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(182);
                __builder.AddComponentParameter(183, "Label", "Service");
                __builder.AddAttribute(184, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(185);
                    __builder2.AddAttribute(186, "class", "form-control");
                    __builder2.AddComponentParameter(187, "Value", _model!.Naptr_Service);
                    __builder2.AddComponentParameter(188, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Naptr_Service = __value;
                        return PersistAsync();
                    }, _model.Naptr_Service));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(189, "\r\n                ");
                __builder.OpenElement(190, "div");
                __builder.AddAttribute(191, "class", "col-md-6");
                __builder.OpenComponent<EditorWithLabel>(192);
                __builder.AddComponentParameter(193, "Label", "Regex");
                __builder.AddAttribute(194, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(195);
                    __builder2.AddAttribute(196, "class", "form-control");
                    __builder2.AddComponentParameter(197, "Value", _model!.Naptr_Regex);
                    __builder2.AddComponentParameter(198, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Naptr_Regex = __value;
                        return PersistAsync();
                    }, _model.Naptr_Regex));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(199, "\r\n                ");
                __builder.OpenElement(200, "div");
                __builder.AddAttribute(201, "class", "col-md-6");
                __builder.OpenComponent<EditorWithLabel>(202);
                __builder.AddComponentParameter(203, "Label", "Replacement");
                __builder.AddAttribute(204, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(205);
                    __builder2.AddAttribute(206, "class", "form-control");
                    __builder2.AddComponentParameter(207, "Value", _model!.Naptr_Replacement);
                    __builder2.AddComponentParameter(208, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Naptr_Replacement = __value;
                        return PersistAsync();
                    }, _model.Naptr_Replacement));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.SSHFP)
            {
                // SSHFP shows algorithm and type in half-width columns, then the fingerprint in a
                // text area.
                __builder.OpenElement(209, "div");
                __builder.AddAttribute(210, "class", "col-md-6");
                __builder.OpenComponent<EditorWithLabel>(211);
                __builder.AddComponentParameter(212, "Label", "Algorithm");
                __builder.AddAttribute(213, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(214);
                    __builder2.AddComponentParameter(215, "Min", 0);
                    __builder2.AddComponentParameter(216, "Value", _model!.Sshfp_Algorithm);
                    __builder2.AddComponentParameter(217, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Sshfp_Algorithm = __value;
                        return PersistAsync();
                    }, _model.Sshfp_Algorithm));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(218, "\r\n                ");
                __builder.OpenElement(219, "div");
                __builder.AddAttribute(220, "class", "col-md-6");
                __builder.OpenComponent<EditorWithLabel>(221);
                __builder.AddComponentParameter(222, "Label", "Type");
                __builder.AddAttribute(223, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(224);
                    __builder2.AddComponentParameter(225, "Min", 0);
                    __builder2.AddComponentParameter(226, "Value", _model!.Sshfp_Type);
                    __builder2.AddComponentParameter(227, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Sshfp_Type = __value;
                        return PersistAsync();
                    }, _model.Sshfp_Type));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(228, "\r\n                ");
                __builder.OpenElement(229, "div");
                __builder.AddAttribute(230, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(231);
                __builder.AddComponentParameter(232, "Label", "Fingerprint");
                __builder.AddAttribute(233, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(234);
                    __builder2.AddComponentParameter(235, "Rows", 2);
                    __builder2.AddComponentParameter(236, "Value", _model!.Sshfp_Fingerprint);
                    __builder2.AddComponentParameter(237, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Sshfp_Fingerprint = __value;
                        return PersistAsync();
                    }, _model.Sshfp_Fingerprint));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.TLSA || RecordType == DnsRecordType.SMIMEA)
            {
                // TLSA and SMIMEA share this branch: usage, selector and matching type, then the
                // certificate data.
                __builder.OpenElement(238, "div");
                __builder.AddAttribute(239, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(240);
                __builder.AddComponentParameter(241, "Label", "Usage");
                __builder.AddAttribute(242, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(243);
                    __builder2.AddComponentParameter(244, "Min", 0);
                    __builder2.AddComponentParameter(245, "Value", _model!.Tlsa_Usage);
                    __builder2.AddComponentParameter(246, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Tlsa_Usage = __value;
                        return PersistAsync();
                    }, _model.Tlsa_Usage));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(247, "\r\n                ");
                __builder.OpenElement(248, "div");
                __builder.AddAttribute(249, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(250);
                __builder.AddComponentParameter(251, "Label", "Selector");
                __builder.AddAttribute(252, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(253);
                    __builder2.AddComponentParameter(254, "Min", 0);
                    __builder2.AddComponentParameter(255, "Value", _model!.Tlsa_Selector);
                    __builder2.AddComponentParameter(256, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Tlsa_Selector = __value;
                        return PersistAsync();
                    }, _model.Tlsa_Selector));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(257, "\r\n                ");
                __builder.OpenElement(258, "div");
                __builder.AddAttribute(259, "class", "col-md-4");
                __builder.OpenComponent<EditorWithLabel>(260);
                __builder.AddComponentParameter(261, "Label", "Matching Type");
                __builder.AddAttribute(262, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(263);
                    __builder2.AddComponentParameter(264, "Min", 0);
                    __builder2.AddComponentParameter(265, "Value", _model!.Tlsa_MatchingType);
                    __builder2.AddComponentParameter(266, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Tlsa_MatchingType = __value;
                        return PersistAsync();
                    }, _model.Tlsa_MatchingType));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(267, "\r\n                ");
                __builder.OpenElement(268, "div");
                __builder.AddAttribute(269, "class", "col-12");
                __builder.OpenComponent<EditorWithLabel>(270);
                __builder.AddComponentParameter(271, "Label", "Certificate");
                __builder.AddAttribute(272, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextAreaInput>(273);
                    __builder2.AddComponentParameter(274, "Rows", 3);
                    __builder2.AddComponentParameter(275, "Value", _model!.Tlsa_Certificate);
                    __builder2.AddComponentParameter(276, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Tlsa_Certificate = __value;
                        return PersistAsync();
                    }, _model.Tlsa_Certificate));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.URI)
            {
                // URI shows priority and weight in quarter-width columns and the target in the
                // remaining half.
                __builder.OpenElement(277, "div");
                __builder.AddAttribute(278, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(279);
                __builder.AddComponentParameter(280, "Label", "Priority");
                __builder.AddAttribute(281, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(282);
                    __builder2.AddComponentParameter(283, "Min", 0);
                    __builder2.AddComponentParameter(284, "Value", _model!.Uri_Priority);
                    __builder2.AddComponentParameter(285, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Uri_Priority = __value;
                        return PersistAsync();
                    }, _model.Uri_Priority));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(286, "\r\n                ");
                __builder.OpenElement(287, "div");
                __builder.AddAttribute(288, "class", "col-md-3");
                __builder.OpenComponent<EditorWithLabel>(289);
                __builder.AddComponentParameter(290, "Label", "Weight");
                __builder.AddAttribute(291, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(292);
                    __builder2.AddComponentParameter(293, "Min", 0);
                    __builder2.AddComponentParameter(294, "Value", _model!.Uri_Weight);
                    __builder2.AddComponentParameter(295, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Uri_Weight = __value;
                        return PersistAsync();
                    }, _model.Uri_Weight));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(296, "\r\n                ");
                __builder.OpenElement(297, "div");
                __builder.AddAttribute(298, "class", "col-md-6");
                __builder.OpenComponent<EditorWithLabel>(299);
                __builder.AddComponentParameter(300, "Label", "Target");
                __builder.AddAttribute(301, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<TextInput<string>>(302);
                    __builder2.AddAttribute(303, "class", "form-control");
                    __builder2.AddComponentParameter(304, "Value", _model!.Uri_Target);
                    __builder2.AddComponentParameter(305, "ValueChanged", EventCallback.Factory.CreateInferred<string>(this, __value =>
                    {
                        _model.Uri_Target = __value;
                        return PersistAsync();
                    }, _model.Uri_Target));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (RecordType == DnsRecordType.LOC)
            {
                // LOC is laid out as three titled groups (latitude, longitude and precision), each
                // a nested row inside a full-width column; the static headings are emitted as
                // plain markup.
                __builder.AddMarkupContent(306, "<div class=\"col-12 fw-semibold small\">Set Latitude</div>\r\n                ");
                __builder.OpenElement(307, "div");
                __builder.AddAttribute(308, "class", "col-12");
                __builder.OpenElement(309, "div");
                __builder.AddAttribute(310, "class", "row g-2");
                __builder.OpenElement(311, "div");
                __builder.AddAttribute(312, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(313);
                __builder.AddComponentParameter(314, "Label", "Degrees");
                __builder.AddAttribute(315, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(316);
                    __builder2.AddComponentParameter(317, "Min", 0);
                    __builder2.AddComponentParameter(318, "Value", _model!.Loc_LatDegrees);
                    __builder2.AddComponentParameter(319, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Loc_LatDegrees = __value;
                        return PersistAsync();
                    }, _model.Loc_LatDegrees));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(320, "\r\n                        ");
                __builder.OpenElement(321, "div");
                __builder.AddAttribute(322, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(323);
                __builder.AddComponentParameter(324, "Label", "Minutes");
                __builder.AddAttribute(325, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(326);
                    __builder2.AddComponentParameter(327, "Min", 0);
                    __builder2.AddComponentParameter(328, "Value", _model!.Loc_LatMinutes);
                    __builder2.AddComponentParameter(329, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Loc_LatMinutes = __value;
                        return PersistAsync();
                    }, _model.Loc_LatMinutes));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(330, "\r\n                        ");
                __builder.OpenElement(331, "div");
                __builder.AddAttribute(332, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(333);
                __builder.AddComponentParameter(334, "Label", "Seconds");
                __builder.AddAttribute(335, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // Seconds use a decimal input so fractional seconds can be entered; degrees
                    // and minutes take whole numbers only.
                    __builder2.OpenComponent<NumberInput<decimal?>>(336);
                    __builder2.AddComponentParameter(337, "Min", 0m);
                    __builder2.AddComponentParameter(338, "Value", _model!.Loc_LatSeconds);
                    __builder2.AddComponentParameter(339, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_LatSeconds = __value;
                        return PersistAsync();
                    }, _model.Loc_LatSeconds));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(340, "\r\n                        ");
                __builder.OpenElement(341, "div");
                __builder.AddAttribute(342, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(343);
                __builder.AddComponentParameter(344, "Label", "Direction");
                __builder.AddAttribute(345, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // The direction is the only field edited through a dropdown.
                    // SelectedKeyChanged only stores the key in the model, and saving happens
                    // through OnItemSelected, so the direction written out is whatever
                    // Loc_LatDirection holds when that callback runs.
                    __builder2.OpenComponent<Dropdown<string>>(346);
                    __builder2.AddComponentParameter(347, "Items", LocLatDirectionItems);
                    __builder2.AddComponentParameter(348, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, PersistAsyncFromDropdown));
                    __builder2.AddComponentParameter(349, "SelectedKey", _model!.Loc_LatDirection);
                    __builder2.AddComponentParameter(350, "SelectedKeyChanged", EventCallback.Factory.CreateInferred<string>(this, __value => { _model.Loc_LatDirection = __value; return; }, _model.Loc_LatDirection));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(351, "<div class=\"col-12 fw-semibold small mt-2\">Set Longitude</div>\r\n                ");
                __builder.OpenElement(352, "div");
                __builder.AddAttribute(353, "class", "col-12");
                __builder.OpenElement(354, "div");
                __builder.AddAttribute(355, "class", "row g-2");
                __builder.OpenElement(356, "div");
                __builder.AddAttribute(357, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(358);
                __builder.AddComponentParameter(359, "Label", "Degrees");
                __builder.AddAttribute(360, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(361);
                    __builder2.AddComponentParameter(362, "Min", 0);
                    __builder2.AddComponentParameter(363, "Value", _model!.Loc_LongDegrees);
                    __builder2.AddComponentParameter(364, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Loc_LongDegrees = __value;
                        return PersistAsync();
                    }, _model.Loc_LongDegrees));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(365, "\r\n                        ");
                __builder.OpenElement(366, "div");
                __builder.AddAttribute(367, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(368);
                __builder.AddComponentParameter(369, "Label", "Minutes");
                __builder.AddAttribute(370, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<int?>>(371);
                    __builder2.AddComponentParameter(372, "Min", 0);
                    __builder2.AddComponentParameter(373, "Value", _model!.Loc_LongMinutes);
                    __builder2.AddComponentParameter(374, "ValueChanged", EventCallback.Factory.CreateInferred<int?>(this, __value =>
                    {
                        _model.Loc_LongMinutes = __value;
                        return PersistAsync();
                    }, _model.Loc_LongMinutes));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(375, "\r\n                        ");
                __builder.OpenElement(376, "div");
                __builder.AddAttribute(377, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(378);
                __builder.AddComponentParameter(379, "Label", "Seconds");
                __builder.AddAttribute(380, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<decimal?>>(381);
                    __builder2.AddComponentParameter(382, "Min", 0m);
                    __builder2.AddComponentParameter(383, "Value", _model!.Loc_LongSeconds);
                    __builder2.AddComponentParameter(384, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_LongSeconds = __value;
                        return PersistAsync();
                    }, _model.Loc_LongSeconds));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(385, "\r\n                        ");
                __builder.OpenElement(386, "div");
                __builder.AddAttribute(387, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(388);
                __builder.AddComponentParameter(389, "Label", "Direction");
                __builder.AddAttribute(390, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<Dropdown<string>>(391);
                    __builder2.AddComponentParameter(392, "Items", LocLongDirectionItems);
                    __builder2.AddComponentParameter(393, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, PersistAsyncFromDropdown));
                    __builder2.AddComponentParameter(394, "SelectedKey", _model!.Loc_LongDirection);
                    // Same split between storing and saving as the latitude dropdown, here for
                    // Loc_LongDirection.
                    __builder2.AddComponentParameter(395, "SelectedKeyChanged", EventCallback.Factory.CreateInferred<string>(this, __value => { _model.Loc_LongDirection = __value; return; }, _model.Loc_LongDirection));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                // The heading names the unit, but the precision, altitude and size values are
                // stored exactly as entered, with no conversion.
                __builder.AddMarkupContent(396, "<div class=\"col-12 fw-semibold small mt-2\">Precision (in meters)</div>\r\n                ");
                __builder.OpenElement(397, "div");
                __builder.AddAttribute(398, "class", "col-12");
                __builder.OpenElement(399, "div");
                __builder.AddAttribute(400, "class", "row g-2");
                __builder.OpenElement(401, "div");
                __builder.AddAttribute(402, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(403);
                __builder.AddComponentParameter(404, "Label", "Horizontal");
                __builder.AddAttribute(405, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<decimal?>>(406);
                    __builder2.AddComponentParameter(407, "Min", 0m);
                    __builder2.AddComponentParameter(408, "Value", _model!.Loc_PrecisionHorz);
                    __builder2.AddComponentParameter(409, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_PrecisionHorz = __value;
                        return PersistAsync();
                    }, _model.Loc_PrecisionHorz));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(410, "\r\n                        ");
                __builder.OpenElement(411, "div");
                __builder.AddAttribute(412, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(413);
                __builder.AddComponentParameter(414, "Label", "Vertical");
                __builder.AddAttribute(415, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<decimal?>>(416);
                    __builder2.AddComponentParameter(417, "Min", 0m);
                    __builder2.AddComponentParameter(418, "Value", _model!.Loc_PrecisionVert);
                    __builder2.AddComponentParameter(419, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_PrecisionVert = __value;
                        return PersistAsync();
                    }, _model.Loc_PrecisionVert));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(420, "\r\n                        ");
                __builder.OpenElement(421, "div");
                __builder.AddAttribute(422, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(423);
                __builder.AddComponentParameter(424, "Label", "Altitude");
                __builder.AddAttribute(425, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    // Altitude sits in the precision group on screen, though it is stored beside
                    // the coordinates under the altitude key.
                    __builder2.OpenComponent<NumberInput<decimal?>>(426);
                    __builder2.AddComponentParameter(427, "Min", 0m);
                    __builder2.AddComponentParameter(428, "Value", _model!.Loc_Altitude);
                    __builder2.AddComponentParameter(429, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_Altitude = __value;
                        return PersistAsync();
                    }, _model.Loc_Altitude));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(430, "\r\n                        ");
                __builder.OpenElement(431, "div");
                __builder.AddAttribute(432, "class", "col-lg-3 col-md-4 col-6");
                __builder.OpenComponent<EditorWithLabel>(433);
                __builder.AddComponentParameter(434, "Label", "Size");
                __builder.AddAttribute(435, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<NumberInput<decimal?>>(436);
                    __builder2.AddComponentParameter(437, "Min", 0m);
                    __builder2.AddComponentParameter(438, "Value", _model!.Loc_Size);
                    __builder2.AddComponentParameter(439, "ValueChanged", EventCallback.Factory.CreateInferred<decimal?>(this, __value =>
                    {
                        _model.Loc_Size = __value;
                        return PersistAsync();
                    }, _model.Loc_Size));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // Closes the grid row and then the bordered box opened at the start of the supported
            // branch.
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
