/*
 * Runs Microsoft Graph security requests synchronously. One method fetches a single incident
 * together with its alerts. Another runs an advanced hunting query and converts each row's Kiota
 * untyped nodes into plain .NET values. ToCompactJson turns such results into a single-line JSON
 * object of schema and rows, and feeding it output from the query method gives Newtonsoft plain
 * values to serialise. A query the service rejects with HTTP 400 is rethrown as ArgumentException,
 * and other errors pass through unchanged.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Extensions;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiThreatProtectionIncidents : MicrosoftGraphApiClient
{
    public MicrosoftGraphApiThreatProtectionIncidents(string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
        : base(clientId, clientSecret, refreshToken, httpClientFactory)
    {
    }

    public MicrosoftGraphApiThreatProtectionIncidents(string clientId, string clientSecret, string tenantId)
        : base(clientId, clientSecret, tenantId)
    {
    }

    public Microsoft.Graph.Models.Security.Incident GetIncidentById(long incidentId)
    {
        Task<Microsoft.Graph.Models.Security.Incident> task = Client.Security.Incidents[incidentId.ToString()].GetAsync(
            requestConfiguration =>
            {
                // Expanding alerts returns the incident's alerts in the same response, so no
                // second request is needed.
                requestConfiguration.QueryParameters.Expand = ["alerts"];
            });
        // GetAwaiter().GetResult() rethrows the original exception rather than wrapping it in
        // AggregateException.
        return task.GetAwaiter().GetResult();
    }

    public Microsoft.Graph.Models.Security.HuntingQueryResults ExecuteThreadProtectionHuntingQuery(string query)
    {
        Microsoft.Graph.Security.MicrosoftGraphSecurityRunHuntingQuery.RunHuntingQueryPostRequestBody address = new Microsoft.Graph.Security.MicrosoftGraphSecurityRunHuntingQuery.RunHuntingQueryPostRequestBody
        {
            Query = query
        };

        Microsoft.Graph.Models.Security.HuntingQueryResults queryResults;
        try
        {
            Task<Microsoft.Graph.Models.Security.HuntingQueryResults> task = Client.Security.MicrosoftGraphSecurityRunHuntingQuery.PostAsync(address);
            // GetResult rethrows the ODataError itself, which is what lets the filtered catch
            // below match it.
            queryResults = task.GetAwaiter().GetResult();
        }
        catch (ODataError ex) when (ex.ResponseStatusCode == 400)
        {
            // A 400 means the service rejected the query. The server's error message, or the
            // exception's own message when that is absent, becomes the ArgumentException text, and
            // the ODataError is kept as the inner exception.
            throw new ArgumentException(ex.Error?.Message ?? ex.Message, ex);
        }

        if (queryResults?.Results != null)
        {
            foreach (Microsoft.Graph.Models.Security.HuntingRowResult row in queryResults.Results)
            {
                if (row?.AdditionalData == null)
                {
                    continue;
                }

                // The keys are copied first, so values can be replaced without changing the
                // dictionary while its own key collection is being enumerated.
                foreach (string key in row.AdditionalData.Keys.ToList())
                {
                    row.AdditionalData[key] = UnwrapUntyped(row.AdditionalData[key]);
                }
            }
        }

        return queryResults;
    }

    private static object UnwrapUntyped(object value)
    {
        // Recurses through arrays and objects. For example, an UntypedArray holding UntypedInteger
        // 3 and UntypedString x becomes a List<object> of 3 and "x". Objects become
        // Dictionary<string, object>, UntypedNull becomes null, and anything unrecognised is
        // returned unchanged.
        return value switch
        {
            null => null,
            Microsoft.Kiota.Abstractions.Serialization.UntypedNull _ => null,
            Microsoft.Kiota.Abstractions.Serialization.UntypedArray arr => arr.GetValue().Select(UnwrapUntyped).ToList(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedObject obj => obj.GetValue().ToDictionary(kvp => kvp.Key, kvp => UnwrapUntyped(kvp.Value)),
            Microsoft.Kiota.Abstractions.Serialization.UntypedString str => str.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedBoolean b => b.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedInteger i => i.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedLong l => l.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedDouble d => d.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedFloat f => f.GetValue(),
            Microsoft.Kiota.Abstractions.Serialization.UntypedDecimal m => m.GetValue(),
            _ => value,
        };
    }

    public static string ToCompactJson(Microsoft.Graph.Models.Security.HuntingQueryResults result)
    {
        JArray schema = new JArray();
        // A null result or schema yields an empty Schema array, and null schema entries are
        // skipped.
        foreach (Microsoft.Graph.Models.Security.SinglePropertySchema prop in result?.Schema ?? [])
        {
            if (prop == null)
            {
                continue;
            }

            schema.Add(new JObject
            {
                ["Name"] = prop.Name,
                ["Type"] = prop.Type,
            });
        }

        JArray rows = new JArray();
        foreach (Microsoft.Graph.Models.Security.HuntingRowResult row in result?.Results ?? [])
        {
            JObject obj = new JObject();
            // A null row still adds an empty object, so Results keeps one entry per returned row.
            if (row?.AdditionalData != null)
            {
                foreach (KeyValuePair<string, object> kvp in row.AdditionalData)
                {
                    // Null cells are written as explicit JSON null, so the column name stays
                    // present in that row.
                    obj[kvp.Key] = kvp.Value != null ? JToken.FromObject(kvp.Value) : JValue.CreateNull();
                }
            }

            rows.Add(obj);
        }

        JObject compact = new JObject
        {
            ["Schema"] = schema,
            ["Results"] = rows,
        };
        // Example: one column Timestamp of type String and one row with value x give
        // {"Schema":[{"Name":"Timestamp","Type":"String"}],"Results":[{"Timestamp":"x"}]} with no
        // whitespace.
        return compact.ToString(Newtonsoft.Json.Formatting.None);
    }
}
