/*
 * Code-behind for a Blazor dialog that edits the type-specific fields of a DNS record and stores
 * them as JSON in a record-text string. OpenAsync builds a private Model from two sources: first
 * the "Cloudflare.Data" object inside the JSON RecordText, then the space-separated RecordData
 * content, which only fills fields the JSON left null. SaveAsync turns the Model back into JSON
 * with ToRecordText, merging it into the existing text, and raises RecordTextChanged before
 * closing. The Model lives only from one OpenAsync call to the next, and RecordType picks which
 * group of its properties is read and written.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Dns;

public partial class CloudflareRecordOptionsDialog : ComponentBase
{
    /// <summary>
    /// Chooses which group of Model properties is loaded and saved; types with no case in the
    /// switches load nothing, and saving then hands RecordText back unchanged.
    /// </summary>
    [Parameter]
    public DnsRecordType RecordType { get; set; }

    /// <summary>
    /// JSON text that holds the options under Cloudflare.Data; it is both the source read by
    /// OpenAsync and the value SaveAsync replaces.
    /// </summary>
    [Parameter]
    public string RecordText { get; set; }

    /// <summary>
    /// Plain record content, such as "3 1 1 abcd" for TLSA, used only to fill fields the JSON did
    /// not supply.
    /// </summary>
    [Parameter]
    public string RecordData { get; set; }

    /// <summary>
    /// Raised by SaveAsync with the new JSON so a parent using two-way binding on RecordText
    /// receives it.
    /// </summary>
    [Parameter]
    public EventCallback<string> RecordTextChanged { get; set; }

    [Parameter]
    public string Title { get; set; } = "Cloudflare record options";

    /// <summary>
    /// Null-checked at every use, so open and close calls made before it is set finish without
    /// doing anything.
    /// </summary>
    private ModalDialog _dialogRef;

    /// <summary>
    /// Null until the first OpenAsync; SaveAsync returns early while it is null.
    /// </summary>
    private Model _model;

    /// <summary>
    /// Choices for latitude direction: the item value is the one-letter code kept in
    /// Loc_LatDirection and the second argument is the label shown.
    /// </summary>
    private static readonly List<DropdownItem<string>> LocLatDirectionItems =
        new()
        {
            new DropdownItem<string>("N", "North"),
            new DropdownItem<string>("S", "South")
        };

    /// <summary>
    /// Choices for longitude direction, built the same way as the latitude list and stored in
    /// Loc_LongDirection.
    /// </summary>
    private static readonly List<DropdownItem<string>> LocLongDirectionItems =
        new()
        {
            new DropdownItem<string>("E", "East"),
            new DropdownItem<string>("W", "West")
        };

    /// <summary>
    /// Rebuilds the model from the current parameters on every open, so edits left unsaved from an
    /// earlier open are dropped.
    /// </summary>
    public async Task OpenAsync()
    {
        _model = Model.FromRecordTextAndContent(RecordType, RecordText, RecordData);

        // Re-renders before showing the dialog so the form is bound to the new model when it
        // appears.
        await InvokeAsync(StateHasChanged);
        await (_dialogRef?.OpenDialog() ?? Task.CompletedTask);
    }

    private Task CloseAsync() => _dialogRef?.Close() ?? Task.CompletedTask;

    /// <summary>
    /// Takes no action if the dialog was never opened, because no model exists yet.
    /// </summary>
    private async Task SaveAsync()
    {
        if (_model == null)
        {
            return;
        }

        var updated = _model.ToRecordText(RecordType, RecordText);
        // Sets the local parameter as well as raising the callback, so a later OpenAsync reads the
        // saved text even if the parent does not pass it back.
        RecordText = updated;
        await RecordTextChanged.InvokeAsync(updated);
        await CloseAsync();
    }

    /// <summary>
    /// Flat holder for every supported record type's fields, with a prefix per type; only the
    /// prefix matching the record type is read or written at a time.
    /// </summary>
    private sealed class Model
    {
        public int? Cert_Algorithm { get; set; }
        public int? Cert_KeyTag { get; set; }
        public int? Cert_Type { get; set; }
        public string Cert_Certificate { get; set; }

        public int? DnsKey_Algorithm { get; set; }
        public int? DnsKey_Flags { get; set; }
        public int? DnsKey_Protocol { get; set; }
        public string DnsKey_PublicKey { get; set; }

        public int? Ds_Algorithm { get; set; }
        public string Ds_Digest { get; set; }
        public int? Ds_DigestType { get; set; }
        public int? Ds_KeyTag { get; set; }

        public int? Svcb_Priority { get; set; }
        public string Svcb_Target { get; set; }
        public string Svcb_Value { get; set; }

        public decimal? Loc_Altitude { get; set; }
        public int? Loc_LatDegrees { get; set; }
        public string Loc_LatDirection { get; set; }
        public int? Loc_LatMinutes { get; set; }
        public decimal? Loc_LatSeconds { get; set; }
        public int? Loc_LongDegrees { get; set; }
        public string Loc_LongDirection { get; set; }
        public int? Loc_LongMinutes { get; set; }
        public decimal? Loc_LongSeconds { get; set; }
        public decimal? Loc_PrecisionHorz { get; set; }
        public decimal? Loc_PrecisionVert { get; set; }
        public decimal? Loc_Size { get; set; }

        public string Naptr_Flags { get; set; }
        public int? Naptr_Order { get; set; }
        public int? Naptr_Preference { get; set; }
        public string Naptr_Regex { get; set; }
        public string Naptr_Replacement { get; set; }
        public string Naptr_Service { get; set; }

        public string Tlsa_Certificate { get; set; }
        public int? Tlsa_MatchingType { get; set; }
        public int? Tlsa_Selector { get; set; }
        public int? Tlsa_Usage { get; set; }

        public int? Sshfp_Algorithm { get; set; }
        public string Sshfp_Fingerprint { get; set; }
        public int? Sshfp_Type { get; set; }

        public int? Uri_Priority { get; set; }
        public string Uri_Target { get; set; }
        public int? Uri_Weight { get; set; }

        /// <summary>
        /// Builds the model in two passes: JSON values first, then record content for whatever is
        /// still null, so JSON wins wherever both supply a field.
        /// </summary>
        public static Model FromRecordTextAndContent(DnsRecordType recordType, string recordText, string recordData)
        {
            var model = new Model();

            if (!string.IsNullOrWhiteSpace(recordText))
            {
                // Any JSON that fails to parse is ignored and the model keeps its null fields, so
                // content parsing below can still fill it.
                try
                {
                    using var doc = JsonDocument.Parse(recordText);
                    // Requires the path Cloudflare.Data and an object there; a missing path, a
                    // non-object Data, or a non-object root all leave the model empty.
                    if (doc.RootElement.TryGetProperty("Cloudflare", out var cf) &&
                        cf.TryGetProperty("Data", out var data) &&
                        data.ValueKind == JsonValueKind.Object)
                    {
                        ApplyDataJson(recordType, data, model);
                    }
                }
                catch
                {
                    // ignore parse errors, continue with defaults
                }
            }

            if (!string.IsNullOrWhiteSpace(recordData))
            {
                // Trimmed so that a leading space does not get in the way of the numeric tokens
                // the parsers expect first.
                MergeRecordContent(recordType, recordData.Trim(), model);
            }

            return model;
        }

        /// <summary>
        /// Copies JSON properties into the fields for the given type using snake_case names; each
        /// helper yields null when the property is missing or of the wrong JSON kind.
        /// </summary>
        private static void ApplyDataJson(DnsRecordType recordType, JsonElement data, Model model)
        {
            switch (recordType)
            {
                case DnsRecordType.CERT:
                    model.Cert_Algorithm = GetInt32(data, "algorithm");
                    model.Cert_KeyTag = GetInt32(data, "key_tag");
                    model.Cert_Type = GetInt32(data, "type");
                    model.Cert_Certificate = GetString(data, "certificate");
                    break;
                case DnsRecordType.DNSKEY:
                    model.DnsKey_Algorithm = GetInt32(data, "algorithm");
                    model.DnsKey_Flags = GetInt32(data, "flags");
                    model.DnsKey_Protocol = GetInt32(data, "protocol");
                    model.DnsKey_PublicKey = GetString(data, "public_key");
                    break;
                case DnsRecordType.DS:
                    model.Ds_Algorithm = GetInt32(data, "algorithm");
                    model.Ds_Digest = GetString(data, "digest");
                    model.Ds_DigestType = GetInt32(data, "digest_type");
                    model.Ds_KeyTag = GetInt32(data, "key_tag");
                    break;
                // HTTPS and SVCB share the Svcb_ fields.
                case DnsRecordType.HTTPS:
                case DnsRecordType.SVCB:
                    model.Svcb_Priority = GetInt32(data, "priority");
                    model.Svcb_Target = GetString(data, "target");
                    model.Svcb_Value = GetString(data, "value");
                    break;
                case DnsRecordType.LOC:
                    model.Loc_Altitude = GetDecimal(data, "altitude");
                    model.Loc_LatDegrees = GetInt32(data, "lat_degrees");
                    model.Loc_LatDirection = GetString(data, "lat_direction");
                    model.Loc_LatMinutes = GetInt32(data, "lat_minutes");
                    model.Loc_LatSeconds = GetDecimal(data, "lat_seconds");
                    model.Loc_LongDegrees = GetInt32(data, "long_degrees");
                    model.Loc_LongDirection = GetString(data, "long_direction");
                    model.Loc_LongMinutes = GetInt32(data, "long_minutes");
                    model.Loc_LongSeconds = GetDecimal(data, "long_seconds");
                    model.Loc_PrecisionHorz = GetDecimal(data, "precision_horz");
                    model.Loc_PrecisionVert = GetDecimal(data, "precision_vert");
                    model.Loc_Size = GetDecimal(data, "size");
                    break;
                case DnsRecordType.NAPTR:
                    model.Naptr_Flags = GetString(data, "flags");
                    model.Naptr_Order = GetInt32(data, "order");
                    model.Naptr_Preference = GetInt32(data, "preference");
                    model.Naptr_Regex = GetString(data, "regex");
                    model.Naptr_Replacement = GetString(data, "replacement");
                    model.Naptr_Service = GetString(data, "service");
                    break;
                case DnsRecordType.SSHFP:
                    model.Sshfp_Algorithm = GetInt32(data, "algorithm");
                    model.Sshfp_Fingerprint = GetString(data, "fingerprint");
                    model.Sshfp_Type = GetInt32(data, "type");
                    break;
                // OPENPGPKEY shares the Tlsa_ fields and JSON names with TLSA.
                case DnsRecordType.OPENPGPKEY:
                case DnsRecordType.TLSA:
                    model.Tlsa_Certificate = GetString(data, "certificate");
                    model.Tlsa_MatchingType = GetInt32(data, "matching_type");
                    model.Tlsa_Selector = GetInt32(data, "selector");
                    model.Tlsa_Usage = GetInt32(data, "usage");
                    break;
                case DnsRecordType.URI:
                    model.Uri_Priority = GetInt32(data, "priority");
                    model.Uri_Weight = GetInt32(data, "weight");
                    model.Uri_Target = GetString(data, "target");
                    break;
            }
        }

        /// <summary>
        /// Returns null for a number that GetInt32 rejects, such as 1.5 or a value beyond int
        /// range, because that call throws in those cases.
        /// </summary>
        private static int? GetInt32(JsonElement e, string name)
        {
            if (e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number)
            {
                try
                {
                    return v.GetInt32();
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a number that GetDecimal cannot represent; the kind check keeps a
        /// quoted "12.5" from being read.
        /// </summary>
        private static decimal? GetDecimal(JsonElement e, string name)
        {
            if (e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number)
            {
                try
                {
                    return v.GetDecimal();
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Only JSON strings count; a number or boolean under the name yields null rather than its
        /// text.
        /// </summary>
        private static string GetString(JsonElement e, string name) =>
            e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        /// <summary>
        /// Fills missing fields from record content; LOC and NAPTR have no case here, so their
        /// fields come only from JSON.
        /// </summary>
        private static void MergeRecordContent(DnsRecordType recordType, string content, Model model)
        {
            switch (recordType)
            {
                case DnsRecordType.TLSA:
                case DnsRecordType.OPENPGPKEY:
                    // Parsing is skipped when all four fields already hold values, counting a
                    // whitespace-only certificate as missing.
                    if (model.Tlsa_Usage.HasValue && model.Tlsa_Selector.HasValue &&
                        model.Tlsa_MatchingType.HasValue && !string.IsNullOrWhiteSpace(model.Tlsa_Certificate))
                    {
                        break;
                    }

                    if (TryParseFourParamsWithRest(content, out var tu, out var ts, out var tm, out var tc))
                    {
                        // ??= keeps any value already taken from JSON, so a whitespace-only string
                        // from JSON stays even though the check above treated it as missing.
                        model.Tlsa_Usage ??= tu;
                        model.Tlsa_Selector ??= ts;
                        model.Tlsa_MatchingType ??= tm;
                        model.Tlsa_Certificate ??= tc;
                    }
                    break;

                case DnsRecordType.SSHFP:
                    if (model.Sshfp_Algorithm.HasValue && model.Sshfp_Type.HasValue &&
                        !string.IsNullOrWhiteSpace(model.Sshfp_Fingerprint))
                    {
                        break;
                    }

                    // Content is read as algorithm, type and then the remaining fingerprint text,
                    // for example "1 2 abcd" gives 1, 2 and "abcd".
                    if (TryParseTwoParamsWithRest(content, out var sa, out var st, out var sf))
                    {
                        model.Sshfp_Algorithm ??= sa;
                        model.Sshfp_Type ??= st;
                        model.Sshfp_Fingerprint ??= sf;
                    }
                    break;

                case DnsRecordType.URI:
                    if (model.Uri_Priority.HasValue && model.Uri_Weight.HasValue &&
                        !string.IsNullOrWhiteSpace(model.Uri_Target))
                    {
                        break;
                    }

                    // Content is read as priority, weight and then the target, for example "10 1
                    // target text" gives 10, 1 and "target text".
                    if (TryParseTwoParamsWithRest(content, out var up, out var uw, out var ut))
                    {
                        model.Uri_Priority ??= up;
                        model.Uri_Weight ??= uw;
                        model.Uri_Target ??= ut;
                    }
                    break;

                case DnsRecordType.HTTPS:
                case DnsRecordType.SVCB:
                    if (model.Svcb_Priority.HasValue && !string.IsNullOrWhiteSpace(model.Svcb_Target) &&
                        !string.IsNullOrWhiteSpace(model.Svcb_Value))
                    {
                        break;
                    }

                    // Split into at most three pieces, so the third keeps every later space: "1 .
                    // alpn=h2 port=443" gives priority 1, target ".", value "alpn=h2 port=443".
                    var svcb = content.Split([' '], 3, StringSplitOptions.RemoveEmptyEntries);
                    // All three pieces are needed and the first must be an integer; otherwise
                    // nothing is filled.
                    if (svcb.Length >= 3 && int.TryParse(svcb[0], out var sp))
                    {
                        model.Svcb_Priority ??= sp;
                        model.Svcb_Target ??= svcb[1];
                        model.Svcb_Value ??= svcb[2];
                    }
                    break;

                case DnsRecordType.CERT:
                    if (model.Cert_Algorithm.HasValue && model.Cert_KeyTag.HasValue &&
                        model.Cert_Type.HasValue && !string.IsNullOrWhiteSpace(model.Cert_Certificate))
                    {
                        break;
                    }

                    // The parser returns its numbers in content order, type, key tag, algorithm;
                    // they are assigned by name here, so "1 2 3 data" sets type 1, key tag 2,
                    // algorithm 3.
                    if (TryParseFourParamsWithRest(content, out var ct, out var ck, out var ca, out var cc))
                    {
                        model.Cert_Algorithm ??= ca;
                        model.Cert_KeyTag ??= ck;
                        model.Cert_Type ??= ct;
                        model.Cert_Certificate ??= cc;
                    }
                    break;

                case DnsRecordType.DS:
                    if (model.Ds_KeyTag.HasValue && model.Ds_Algorithm.HasValue &&
                        model.Ds_DigestType.HasValue && !string.IsNullOrWhiteSpace(model.Ds_Digest))
                    {
                        break;
                    }

                    // Content order is key tag, algorithm, digest type and then the digest, for
                    // example "12345 8 2 ABCD" sets those four fields in that order.
                    if (TryParseFourParamsWithRest(content, out var dk, out var da, out var dt, out var dd))
                    {
                        model.Ds_KeyTag ??= dk;
                        model.Ds_Algorithm ??= da;
                        model.Ds_DigestType ??= dt;
                        model.Ds_Digest ??= dd;
                    }
                    break;

                case DnsRecordType.DNSKEY:
                    if (model.DnsKey_Flags.HasValue && model.DnsKey_Protocol.HasValue &&
                        model.DnsKey_Algorithm.HasValue && !string.IsNullOrWhiteSpace(model.DnsKey_PublicKey))
                    {
                        break;
                    }

                    // Content order is flags, protocol, algorithm and then the key, for example
                    // "257 3 13 base64key" sets them in that order.
                    if (TryParseFourParamsWithRest(content, out var kf, out var kp, out var ka, out var kk))
                    {
                        model.DnsKey_Flags ??= kf;
                        model.DnsKey_Protocol ??= kp;
                        model.DnsKey_Algorithm ??= ka;
                        model.DnsKey_PublicKey ??= kk;
                    }
                    break;
            }
        }

        /// <summary>
        /// Splits into at most four pieces so the last keeps its inner spaces; "1 2 3 a b" gives 1,
        /// 2, 3 and "a b". Returns false with zeros and a null rest if there are fewer than four
        /// pieces or any of the first three is not an integer.
        /// </summary>
        private static bool TryParseFourParamsWithRest(string s, out int p1, out int p2, out int p3, out string rest)
        {
            // Out parameters must be assigned on every path, including the early false return.
            p1 = p2 = p3 = 0;
            rest = null;
            var parts = s.Split([' '], 4, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 4 || !int.TryParse(parts[0], out p1) || !int.TryParse(parts[1], out p2) ||
                !int.TryParse(parts[2], out p3))
            {
                return false;
            }
            rest = parts[3];
            return true;
        }

        /// <summary>
        /// Two-number form of the parser above: "10 1 x y" gives 10, 1 and "x y", and it returns
        /// false when there are fewer than three pieces or a non-integer among the first two.
        /// </summary>
        private static bool TryParseTwoParamsWithRest(string s, out int p1, out int p2, out string rest)
        {
            p1 = p2 = 0;
            rest = null;
            var parts = s.Split([' '], 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || !int.TryParse(parts[0], out p1) || !int.TryParse(parts[1], out p2))
            {
                return false;
            }
            rest = parts[2];
            return true;
        }

        /// <summary>
        /// Merges the model into the existing JSON: other root properties and other Cloudflare
        /// properties are kept, Version is set to 1, and Cloudflare.Data is replaced with a new
        /// object for the current type.
        /// </summary>
        public string ToRecordText(DnsRecordType recordType, string existingText)
        {
            JsonObject root;
            try
            {
                // Text that parses to something other than an object, such as an array or null, is
                // replaced by an empty object, as is text that fails to parse.
                root = !string.IsNullOrWhiteSpace(existingText)
                    ? JsonNode.Parse(existingText) as JsonObject ?? new JsonObject()
                    : new JsonObject();
            }
            catch
            {
                root = new JsonObject();
            }

            root["Version"] = 1;
            // Reuses an existing Cloudflare object so its other properties survive; anything else
            // under that name is replaced by a new object.
            var cloudflare = root["Cloudflare"] as JsonObject ?? new JsonObject();
            root["Cloudflare"] = cloudflare;

            // Built from scratch, so Data fields from another record type or unknown keys are not
            // carried over.
            var data = new JsonObject();

            switch (recordType)
            {
                case DnsRecordType.CERT:
                    // A nullable with no value converts to a null node, which the cleanup loop
                    // below removes.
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
                case DnsRecordType.HTTPS:
                case DnsRecordType.SVCB:
                    data["priority"] = Svcb_Priority;
                    data["target"] = Svcb_Target;
                    data["value"] = Svcb_Value;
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
                case DnsRecordType.NAPTR:
                    data["flags"] = Naptr_Flags;
                    data["order"] = Naptr_Order;
                    data["preference"] = Naptr_Preference;
                    data["regex"] = Naptr_Regex;
                    data["replacement"] = Naptr_Replacement;
                    data["service"] = Naptr_Service;
                    break;
                case DnsRecordType.SSHFP:
                    data["algorithm"] = Sshfp_Algorithm;
                    data["fingerprint"] = Sshfp_Fingerprint;
                    data["type"] = Sshfp_Type;
                    break;
                case DnsRecordType.OPENPGPKEY:
                case DnsRecordType.TLSA:
                    data["certificate"] = Tlsa_Certificate;
                    data["matching_type"] = Tlsa_MatchingType;
                    data["selector"] = Tlsa_Selector;
                    data["usage"] = Tlsa_Usage;
                    break;
                case DnsRecordType.URI:
                    data["priority"] = Uri_Priority;
                    data["weight"] = Uri_Weight;
                    data["target"] = Uri_Target;
                    break;
                default:
                    // Types with no case return the input unchanged, so the Version and Cloudflare
                    // changes made above are not written.
                    return existingText;
            }

            // Keys are copied to an array first because removing entries from the object while
            // enumerating it directly would break the loop.
            foreach (var key in data.ToList().Select(kvp => kvp.Key).ToArray())
            {
                var val = data[key];
                if (val == null)
                {
                    data.Remove(key);
                }
                else if (val is JsonValue jv && jv.TryGetValue<string>(out var s) && string.IsNullOrWhiteSpace(s))
                {
                    data.Remove(key);
                }
            }

            // When every field is empty the Data key is removed instead of being stored as {}; the
            // Version and Cloudflare keys remain.
            if (data.Count == 0)
            {
                cloudflare.Remove("Data");
            }
            else
            {
                cloudflare["Data"] = data;
            }

            // Serialized compactly with no indentation.
            return root.ToJsonString(new JsonSerializerOptions { WriteIndented = false });
        }
    }
}
