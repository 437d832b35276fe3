/*
 * Models activity log alert resources as deserialized from JSON, and provides lookups over their
 * condition trees. An alert's condition holds an allOf list of leaf conditions. Each leaf can
 * match one field by equals or by containsAny, and can also nest an anyOf list of further leaves.
 * GetValues walks that tree depth-first through Collect, gathering every value tied to a named
 * field, and GetFirstValue takes the first of them. Add trims each value and drops blanks and
 * case-insensitive duplicates, keeping the order in which values were first found.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;

/// <summary>
/// Callers pass these field names as the field argument. Matching against them ignores case.
/// </summary>
public static class ActivityLogAlertConditions
{
    public const string FieldResourceId = "resourceId";
    public const string FieldCategory = "category";
    public const string FieldOperationName = "operationName";
    public const string FieldCaller = "caller";
    public const string FieldLevel = "level";
    public const string FieldStatus = "status";

    /// <summary>
    ///     Returns all values matched against the given field across the condition tree. Supports leaf
    ///     <c>field eq value</c>, leaf <c>field containsAny [..]</c>, and OR sub-trees
    ///     (<see cref="ActivityLogAlertLeafCondition.AnyOf" />) nested inside the condition.
    /// </summary>
    public static string[] GetValues(ActivityLogAlertAllOfCondition? condition, string field)
    {
        // The list keeps values in the order they are found. The set ignores case and only filters
        // repeats, so "write" seen after "Write" is dropped and the first spelling wins.
        var values = new List<string>();
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // A null condition or a null AllOf gives an empty array, not null.
        Collect(condition?.AllOf, field, values, seen);
        return values.ToArray();
    }

    /// <summary>
    ///     First value for a field, or <c>null</c> if the field is not constrained (i.e. subscription-wide).
    /// </summary>
    public static string? GetFirstValue(ActivityLogAlertAllOfCondition? condition, string field)
    {
        var values = GetValues(condition, field);
        // This returns null both when the field never appears and when every value it has is
        // blank.
        return values.Length > 0 ? values[0] : null;
    }

    /// <summary>
    /// Collect descends into each entry's AnyOf before it tests the entry's own field, so values
    /// from a nested OR branch come ahead of that entry's own values. For example, an entry with
    /// field "category", equals "Administrative" and an anyOf holding category equals "Policy"
    /// yields "Policy" and then "Administrative". The recursion follows any nesting depth.
    /// </summary>
    private static void Collect(ActivityLogAlertLeafCondition[]? entries, string field, List<string> values,
        HashSet<string> seen)
    {
        if (entries == null) return;
        foreach (var entry in entries)
        {
            // Null array elements are skipped, so a sparse condition list still yields the values
            // it has.
            if (entry == null) continue;
            Collect(entry.AnyOf, field, values, seen);
            // Field names compare without case, so "Category" matches FieldCategory.
            if (!string.Equals(entry.Field, field, StringComparison.OrdinalIgnoreCase)) continue;
            // An entry can carry both equals and containsAny. Both are gathered, with the equals
            // value first.
            Add(entry.EqualsTo, values, seen);
            if (entry.ContainsAny != null)
                foreach (var inner in entry.ContainsAny)
                    Add(inner, values, seen);
        }
    }

    private static void Add(string? value, List<string> values, HashSet<string> seen)
    {
        // Null, empty and whitespace-only values are skipped, including null elements inside
        // containsAny.
        if (string.IsNullOrWhiteSpace(value)) return;
        var trimmed = value.Trim();
        // Trimming happens before the duplicate check, so " Policy" and "policy" count as one
        // value, and the first one seen is kept.
        if (seen.Add(trimmed)) values.Add(trimmed);
    }
}

/// <summary>
/// Holds one page of alert resources along with the response's optional "nextLink" string.
/// </summary>
public class ActivityLogAlertList
{
    [JsonProperty("nextLink")] public string? NextLink { get; set; }

    [JsonProperty("value")] public ActivityLogAlertResource[]? ActivityLogAlertResources { get; set; }
}

public class ActivityLogAlertResource : BaseProperties
{
    [JsonProperty("properties")] public ActivityLogAlertProperties? Properties { get; set; }
}

public class ActivityLogAlertProperties
{
    [JsonProperty("actions")] public ActivityLogAlertActionsList? Actions { get; set; }

    /// <summary>
    /// This is the root of the condition tree that ActivityLogAlertConditions walks.
    /// </summary>
    [JsonProperty("condition")] public ActivityLogAlertAllOfCondition? Conditions { get; set; }
    [JsonProperty("description")] public string? Description { get; set; }

    /// <summary>
    /// A missing "enabled" key deserializes as false.
    /// </summary>
    [JsonProperty("enabled")] public bool Enabled { get; set; }
    [JsonProperty("scopes")] public string[]? Scopes { get; set; }
}

public class ActivityLogAlertAllOfCondition
{
    [JsonProperty("allOf")] public ActivityLogAlertLeafCondition[]? AllOf { get; set; }
}

public class ActivityLogAlertLeafCondition
{
    /// <summary>
    /// NullValueHandling.Ignore on these four leaf properties leaves out any null ones when
    /// serializing, so a leaf written back carries only the keys it has.
    /// </summary>
    [JsonProperty("equals", NullValueHandling = NullValueHandling.Ignore)]
    public string? EqualsTo { get; set; }

    [JsonProperty("field", NullValueHandling = NullValueHandling.Ignore)]
    public string? Field { get; set; }

    [JsonProperty("containsAny", NullValueHandling = NullValueHandling.Ignore)]
    public string?[]? ContainsAny { get; set; }

    /// <summary>
    /// The leaves here form the OR branches that Collect descends into at any depth.
    /// </summary>
    [JsonProperty("anyOf", NullValueHandling = NullValueHandling.Ignore)]
    public ActivityLogAlertLeafCondition[]? AnyOf { get; set; }
}

public class ActivityLogAlertActionsList
{
    [JsonProperty("actionGroups")] public ActivityLogAlertActionGroup[]? ActionGroups { get; set; }
}
