/*
 * Reads Azure reservation data and flattens the raw JSON into item objects: purchase
 * recommendations for the subscription, reservation orders listed at provider scope, and
 * utilization summaries for one reservation. Each list method passes a relative URI to
 * EnumeratePages. EnumeratePages lazily issues GETs, yields each entry of the response's value
 * array, and follows nextLink until it is empty or MaxPages requests were made. The ReadDecimal,
 * ReadDouble and ReadDate helpers turn missing or JSON-null fields into 0 or null and normalize
 * dates to UTC.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientReservations : AzureRestApiClientBase
    {
        /// <summary>
        /// Each endpoint family has its own api-version: Consumption for recommendations, Capacity
        /// for reservation orders, and a separate one for reservation summaries.
        /// </summary>
        private const string ApiVersionConsumption = "2023-05-01";
        private const string ApiVersionCapacity = "2022-11-01";
        private const string ApiVersionReservationSummaries = "2021-10-01";
        /// <summary>
        /// Caps each EnumeratePages call at 20 requests, so entries beyond the twentieth page are
        /// not returned.
        /// </summary>
        private const int MaxPages = 20;

        public AzureRestApiClientReservations(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        { }

        /// <summary>
        /// Passes an additional refresh token to a different base constructor. Nothing in this
        /// class reads the token directly.
        /// </summary>
        public AzureRestApiClientReservations(
            string tenantId,
            string subscriptionId,
            string cspApplicationId,
            string cspApplicationSecret,
            string refreshToken,
            IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        { }

        /// <summary>
        /// Builds one recommendation per returned entry that has a properties object.
        /// lookBackPeriod becomes an OData $filter only when it is not blank; otherwise no filter
        /// is sent.
        /// </summary>
        public List<AzureReservationRecommendationItem> GetReservationRecommendations(string lookBackPeriod)
        {
            string uri =
                $"subscriptions/{SubscriptionId}/providers/Microsoft.Consumption/reservationRecommendations" +
                $"?api-version={ApiVersionConsumption}";

            if (!string.IsNullOrWhiteSpace(lookBackPeriod))
            {
                // The whole filter expression is escaped, not only the value. For example,
                // Last30Days is sent as properties%2FlookBackPeriod%20eq%20%27Last30Days%27.
                uri += $"&$filter={Uri.EscapeDataString($"properties/lookBackPeriod eq '{lookBackPeriod}'")}";
            }

            List<AzureReservationRecommendationItem> results = [];

            foreach (JToken item in EnumeratePages(uri))
            {
                // Entries without properties are skipped, so the result can be shorter than the
                // number of entries returned.
                JToken properties = item["properties"];
                if (properties == null)
                {
                    continue;
                }

                // SkuName falls back from properties.skuName to the top-level sku string. Missing
                // numeric fields become 0 through ReadDecimal, and a missing firstUsageDate
                // becomes null.
                results.Add(
                    new AzureReservationRecommendationItem
                    {
                        Scope = properties["scope"]?.ToString(),
                        SkuName = properties["skuName"]?.ToString() ?? item["sku"]?.ToString(),
                        Term = properties["term"]?.ToString(),
                        RecommendedQuantity = ReadDecimal(properties["recommendedQuantity"]),
                        NetSavings = ReadDecimal(properties["netSavings"]),
                        CostWithNoReservedInstances = ReadDecimal(properties["costWithNoReservedInstances"]),
                        TotalCostWithReservedInstances = ReadDecimal(properties["totalCostWithReservedInstances"]),
                        LookBackPeriod = properties["lookBackPeriod"]?.ToString(),
                        Currency = properties["currencyCode"]?.ToString(),
                        Location = item["location"]?.ToString(),
                        FirstUsageDate = ReadDate(properties["firstUsageDate"])
                    }
                );
            }

            return results;
        }

        /// <summary>
        /// Produces one item per reservation rather than per order. The order id, term and expiry
        /// date are copied onto every reservation of that order.
        /// </summary>
        public List<AzureReservationItem> GetReservations()
        {
            string uri = $"providers/Microsoft.Capacity/reservationOrders?api-version={ApiVersionCapacity}";

            List<AzureReservationItem> results = [];

            foreach (JToken order in EnumeratePages(uri))
            {
                // Keeps only the final segment of the resource id; for example, an id ending in
                // /reservationOrders/abc yields abc.
                string reservationOrderId = LastSegment(order["id"]?.ToString());
                JToken orderProperties = order["properties"];
                // A missing properties object or reservations array becomes an empty JArray, so
                // the inner loop does not run. This also keeps the orderProperties lookups below
                // from being reached when orderProperties is null.
                JArray reservations = orderProperties?["reservations"] as JArray ?? [];

                foreach (JToken reservation in reservations)
                {
                    // Reservation-level displayName and provisioningState take precedence; the
                    // order's values are used only when the reservation's are absent.
                    JToken properties = reservation["properties"];
                    results.Add(
                        new AzureReservationItem
                        {
                            ReservationOrderId = reservationOrderId,
                            ReservationId = LastSegment(reservation["id"]?.ToString()),
                            DisplayName = properties?["displayName"]?.ToString() ?? orderProperties["displayName"]?.ToString(),
                            SkuName = reservation["sku"]?["name"]?.ToString(),
                            Term = orderProperties["term"]?.ToString(),
                            ProvisioningState = properties?["provisioningState"]?.ToString() ?? orderProperties["provisioningState"]?.ToString(),
                            Quantity = ReadDecimal(properties?["quantity"]),
                            AppliedScopeType = properties?["appliedScopeType"]?.ToString(),
                            ExpiryDate = ReadDate(orderProperties["expiryDate"]),
                            Location = reservation["location"]?.ToString()
                        }
                    );
                }
            }

            return results;
        }

        /// <summary>
        /// Returns utilization rows for one reservation at daily or monthly grain. The from and to
        /// dates are applied only for daily grain; monthly requests ignore both.
        /// </summary>
        public List<AzureReservationUtilizationItem> GetReservationUtilization(
            string reservationOrderId,
            string reservationId,
            bool daily,
            DateTime from,
            DateTime to
        )
        {
            string uri =
                $"providers/Microsoft.Capacity/reservationOrders/{reservationOrderId}/reservations/{reservationId}/providers/Microsoft.Consumption/reservationSummaries" +
                $"?api-version={ApiVersionReservationSummaries}&grain={(daily ? "daily" : "monthly")}";

            if (daily)
            {
                // Both ends of the range are inclusive (ge and le), and only the date part is
                // sent, so any time of day in from or to is dropped.
                string filter = $"properties/UsageDate ge {from:yyyy-MM-dd} AND properties/UsageDate le {to:yyyy-MM-dd}";
                uri += $"&$filter={Uri.EscapeDataString(filter)}";
            }

            List<AzureReservationUtilizationItem> results = [];

            foreach (JToken item in EnumeratePages(uri))
            {
                // Entries without a properties object are skipped.
                JToken properties = item["properties"];
                if (properties == null)
                {
                    continue;
                }

                // Ids in the response take precedence over the arguments. A missing usageDate
                // becomes default(DateTime) rather than null, while missing percentages and hours
                // stay null.
                results.Add(
                    new AzureReservationUtilizationItem
                    {
                        ReservationOrderId = properties["reservationOrderId"]?.ToString() ?? reservationOrderId,
                        ReservationId = properties["reservationId"]?.ToString() ?? reservationId,
                        SkuName = properties["skuName"]?.ToString(),
                        UsageDate = ReadDate(properties["usageDate"]) ?? default,
                        AverageUtilizationPercentage = ReadDouble(properties["avgUtilizationPercentage"]),
                        MinUtilizationPercentage = ReadDouble(properties["minUtilizationPercentage"]),
                        MaxUtilizationPercentage = ReadDouble(properties["maxUtilizationPercentage"]),
                        ReservedHours = ReadDouble(properties["reservedHours"]),
                        UsedHours = ReadDouble(properties["usedHours"])
                    }
                );
            }

            return results;
        }

        // Pages an ARM list endpoint via its "nextLink" continuation, bounded by MaxPages.
        private IEnumerable<JToken> EnumeratePages(string uri)
        {
            // Because this is an iterator, nothing is requested until the caller enumerates. Each
            // further page is fetched only after the previous page's entries have been consumed,
            // and headers are read again from GetRequiredHeaders for every page.
            int pages = 0;
            // pages++ is a post-increment, so the check sees 0 through 19 and at most MaxPages
            // requests are made. A null or empty uri, including one cleared after the last page,
            // ends the loop.
            while (!string.IsNullOrEmpty(uri) && pages++ < MaxPages)
            {
                JObject response = System.Threading.Tasks.Task.Run(
                        async () =>
                            await RequestManager.Get<JObject>(
                                uri,
                                "application/json",
                                GetRequiredHeaders()
                            )
                    )
                    .Result;

                // A response without a value array yields no entries, but its nextLink is still
                // followed.
                if (response?["value"] is JArray values)
                {
                    foreach (JToken value in values)
                    {
                        yield return value;
                    }
                }

                // The full Azure endpoint is stored in "nextLink" and is stripped to a
                // relative URI before RequestManager reuses it.
                string nextLink = response?["nextLink"]?.ToString();
                // Only that exact prefix is removed; a nextLink with any other prefix is passed on
                // unchanged.
                uri = string.IsNullOrEmpty(nextLink)
                    ? null
                    : nextLink.Replace("https://management.azure.com/", string.Empty);
            }
        }

        /// <summary>
        /// Returns the last non-empty segment of a slash-separated id, so a trailing slash is
        /// ignored: a/b/c/ yields c. Null or empty input yields null.
        /// </summary>
        private static string LastSegment(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                return null;
            }

            return resourceId
                .Split('/')
                .LastOrDefault(segment => !string.IsNullOrEmpty(segment));
        }

        /// <summary>
        /// Absent or JSON-null tokens read as 0, so a missing quantity looks the same as zero.
        /// Other tokens are converted by Json.NET.
        /// </summary>
        private static decimal ReadDecimal(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? 0 : token.Value<decimal>();
        }

        /// <summary>
        /// Unlike ReadDecimal, this returns null for absent or JSON-null tokens, so a missing
        /// utilization value stays distinct from 0.
        /// </summary>
        private static double? ReadDouble(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : token.Value<double>();
        }

        /// <summary>
        /// Normalizes dates to UTC. Tokens that Json.NET already parsed as dates are converted from
        /// DateTimeOffset or from Local kind. Other tokens are parsed as invariant-culture text,
        /// and unparseable text yields null instead of throwing.
        /// </summary>
        private static DateTime? ReadDate(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }

            if (token.Type == JTokenType.Date)
            {
                object value = ((JValue)token).Value;
                if (value is DateTimeOffset offset)
                {
                    return offset.UtcDateTime;
                }

                DateTime date = (DateTime)value;
                // Utc and Unspecified values are returned unchanged; only Local values are
                // converted.
                return date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
            }

            // AdjustToUniversal converts text carrying an offset, so 10:00 at +02:00 becomes 08:00
            // UTC. Text with no zone information keeps its clock time.
            return DateTime.TryParse(token.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime parsed)
                ? (DateTime?)parsed
                : null;
        }
    }
}
