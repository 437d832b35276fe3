using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Microsoft.Extensions.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Azure Cost Management client slice for 'TalleRex.Providers.Azure.Insights' (cost surveillance).
/// </summary>
public class AzureRestApiClientCostManagement(
    string tenantId,
    string subscriptionId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// Both the URI and the request body shape depend on this api-version; the column names parsed
    /// below are what this version returns.
    /// </summary>
    private const string ApiVersionCostManagement = "2023-03-01";

    // Safety cap on nextLink round-trips — a month of daily granularity across many groups can be
    // large, but an unbounded loop would be the worse failure mode.
    private const int MaxPages = 20;

    /// <summary>
    /// Executes a Cost Management Query (reports actual or amortized cost) over the requested window.
    /// </summary>
    /// <param name="from">Period start (UTC).</param>
    /// <param name="to">Period end (UTC, exclusive).</param>
    /// <param name="groupDimension">Optional dimension to group by (e.g. <c>ResourceGroup</c>, <c>ResourceId</c>).</param>
    /// <param name="groupTagKey">Optional tag key to group by.</param>
    /// <param name="daily">When <see langword="true"/>, returns a per-day breakdown (UsageDate).</param>
    /// <param name="amortized">When <see langword="true"/>, reports amortized cost (spreads RIs/Savings Plans) rather than actual cost.</param>
    /// <returns>The aggregated cost query result.</returns>
    public AzureCostQueryResult Query(DateTime from, DateTime to, string? groupDimension, string? groupTagKey,
        bool daily, bool amortized)
    {
        // A tag key takes priority over a dimension when both are supplied, and the same
        // precedence is used for row parsing and the result's GroupDimension.
        var grouping = BuildGrouping(groupDimension, groupTagKey);
        var groupName = !string.IsNullOrWhiteSpace(groupTagKey) ? groupTagKey : groupDimension;

        // The amortized query aggregates the CostUSD column while the actual-cost query aggregates
        // Cost; ParseRows accepts either name.
        var body = new JObject
        {
            ["type"] = amortized ? "AmortizedCost" : "ActualCost",
            ["timeframe"] = "Custom",
            ["timePeriod"] = new JObject
            {
                ["from"] = from.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                ["to"] = to.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
            },
            ["dataset"] = new JObject
            {
                ["granularity"] = daily ? "Daily" : "None",
                ["aggregation"] = new JObject
                {
                    ["totalCost"] = new JObject
                    {
                        ["name"] = amortized ? "CostUSD" : "Cost",
                        ["function"] = "Sum"
                    }
                }
            }
        };

        // The grouping key is omitted entirely when no grouping applies, so the query returns one
        // ungrouped total or one row per day.
        if (grouping is not null)
        {
            ((JObject)body["dataset"])!["grouping"] = grouping;
        }

        var rows = new List<AzureCostRow>();
        // No leading slash here, unlike the ARM GET paths, matching the relative form
        // ToRelativeUri produces for later pages.
        var uri = $"subscriptions/{SubscriptionId}/providers/Microsoft.CostManagement/query" +
                  $"?api-version={ApiVersionCostManagement}";
        var truncated = false;
        var pageCount = 0;
        string? currency = null;

        // The same body is re-posted for every nextLink page; the loop ends when a page carries no
        // nextLink.
        while (!string.IsNullOrEmpty(uri))
        {
            // Post-increment means up to MaxPages requests run; on the next iteration, if a
            // nextLink still exists, the result is flagged as truncated instead of fetched.
            if (pageCount++ >= MaxPages)
            {
                truncated = true;
                break;
            }

            var headerParameters = GetRequiredHeaders();
            var response = Task.Run(async () => await RequestManager.Post<JObject>(
                uri, headerParameters, "application/json", body)).Result;

            var properties = response?["properties"];
            // Currency is passed by ref so the first non-null value seen on any page is kept for
            // the whole result.
            rows.AddRange(ParseRows(properties, groupName, ref currency));

            uri = ToRelativeUri(properties?["nextLink"]?.ToString());
        }

        // TotalCost is the sum over all pages fetched, so when Truncated is true it understates
        // the full period.
        return new AzureCostQueryResult
        {
            Rows = rows.ToArray(),
            TotalCost = rows.Sum(row => row.Cost),
            Currency = currency,
            PeriodFrom = from,
            PeriodTo = to,
            GroupDimension = groupName,
            Truncated = truncated,
            IsRetailRate = true
        };
    }

    private static JArray? BuildGrouping(string? groupDimension, string? groupTagKey)
    {
        if (!string.IsNullOrWhiteSpace(groupTagKey))
        {
            return new JArray { new JObject { ["type"] = "TagKey", ["name"] = groupTagKey } };
        }

        if (!string.IsNullOrWhiteSpace(groupDimension))
        {
            return new JArray { new JObject { ["type"] = "Dimension", ["name"] = groupDimension } };
        }

        return null;
    }

    private static IEnumerable<AzureCostRow> ParseRows(JToken? properties, string? groupDimension, ref string? currency)
    {
        var rows = new List<AzureCostRow>();
        // A response lacking either columns or rows contributes no rows instead of failing the
        // whole query.
        if (properties?["columns"] is not JArray columns || properties["rows"] is not JArray queryRows)
        {
            return rows;
        }

        var columnNames = columns.Select(column => column["name"]?.ToString() ?? string.Empty).ToList();
        // Candidates are tried in order, so a Cost column wins over CostUSD or PreTaxCost when
        // several are present.
        var costIndex = IndexOfAny(columnNames, "Cost", "CostUSD", "PreTaxCost");
        var currencyIndex = IndexOfAny(columnNames, "Currency", "BillingCurrency", "BillingCurrencyCode");
        var dateIndex = IndexOfAny(columnNames, "UsageDate", "BillingMonth");
        var groupIndex = columnNames.FindIndex(name =>
            !string.IsNullOrEmpty(groupDimension) &&
            name.Equals(groupDimension, StringComparison.OrdinalIgnoreCase));
        // When the grouping name itself is not a column, as with tag grouping, the generic TagKey
        // value column (TagValue or Tag) is used instead.
        if (groupIndex < 0 && !string.IsNullOrEmpty(groupDimension))
        {
            groupIndex = IndexOfAny(columnNames, "TagValue", "Tag");
        }

        foreach (var row in queryRows.OfType<JArray>())
        {
            // Every index is bounds-checked per row, so short rows yield zero cost or null fields
            // rather than an exception.
            if (currencyIndex >= 0 && currencyIndex < row.Count && currency is null)
            {
                currency = row[currencyIndex]?.ToString();
            }

            rows.Add(new AzureCostRow
            {
                Cost = costIndex >= 0 && costIndex < row.Count ? row[costIndex].Value<decimal>() : decimal.Zero,
                Currency = currencyIndex >= 0 && currencyIndex < row.Count ? row[currencyIndex]?.ToString() : null,
                GroupValue = groupIndex >= 0 && groupIndex < row.Count ? row[groupIndex]?.ToString() : null,
                GroupDimension = groupDimension,
                UsageDate = ParseUsageDate(dateIndex >= 0 && dateIndex < row.Count ? row[dateIndex] : null)
            });
        }

        return rows;
    }

    private static DateTime? ParseUsageDate(JToken? value)
    {
        if (value is null || value.Type == JTokenType.Null)
        {
            return null;
        }

        var text = value.ToString();
        // Daily UsageDate values arrive as yyyyMMdd, e.g. 20240315 parses to 15 March 2024; other
        // formats fall through to the general parse.
        if (DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var exact))
        {
            return exact;
        }

        if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var parsed))
        {
            return parsed;
        }

        return null;
    }

    private static int IndexOfAny(List<string> names, params string[] candidates)
    {
        foreach (var candidate in candidates)
        {
            var index = names.FindIndex(name => name.Equals(candidate, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                return index;
            }
        }

        return -1;
    }

    // Cost Management returns a fully-qualified nextLink that already carries host + api-version, so
    // the management host is stripped to make it a relative URI again.
    private static string? ToRelativeUri(string? nextLink)
    {
        // Only this exact host prefix is stripped; a nextLink on another host would stay absolute.
        return string.IsNullOrEmpty(nextLink) ? null : nextLink.Replace("https://management.azure.com/", string.Empty);
    }
}
