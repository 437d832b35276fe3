using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;


/// <summary>
/// Runs advanced hunting (KQL) queries and turns the result into a DataTable.
/// </summary>
public class GraphRestApiClientSecurity : GraphRestApiClientBase
{

    /// <summary>
    /// This delegated-access constructor passes true and false to the base for settings the base
    /// defines.
    /// </summary>
    public GraphRestApiClientSecurity(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken,IHttpClientFactory httpClientFactory)
            : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, true, false)
    {
    }

    /// <summary>
    /// Graph API, Tenant Application Id and Secret access
    /// </summary>
    /// <param name="tenantId">Can be a domain e.g. 'contoso.com' or a guid/string ID e.g. '00000000-0000-0000-0000-000000000000'</param>
    /// <param name="tenantApplicationId">The Azure AD application client/app id with Graph Permissions</param>
    /// <param name="tenantApplicationSecret">The Azure AD application client/app secret with Graph Permissions</param>
    /// <param name="httpClientFactory"></param>
    public GraphRestApiClientSecurity(string tenantId, string tenantApplicationId, string tenantApplicationSecret,IHttpClientFactory httpClientFactory)
        : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    /// <summary>
    /// Only the schema type "DateTime" is kept as DateTime; every other type becomes a string
    /// column.
    /// </summary>
    private Type GetType(string name)
    {
        if (name == "DateTime")
            return typeof(DateTime);
        else
            return typeof(string);
    }
    public async Task<DataTable> AdvancedQuery(string query)
    {
        // Call Graph KQL API
        var kqlQuery = "https://graph.microsoft.com/v1.0/security/runHuntingQuery";
        // The body is sent as { Query = query }. The response must contain "schema" and "results".
        JToken response = await RestApiClientLongTimeout.PostAsync<JToken>(kqlQuery, new { Query = query });
        DataTable dt = new DataTable();
        // Convert response schema to datatable columns
        foreach (var row in response["schema"])
        {
            var name = row["name"].ToString();
            var type = row["type"].ToString();
            // Columns are created in schema order, and row values are later read by the same
            // names.
            dt.Columns.Add(name, GetType(type));

        }

        // Convert response JArray to datatable rows
        foreach (var row in response["results"])
        {

            DataRow dr = dt.NewRow();
            foreach (DataColumn dc in dt.Columns)
            {
                // Each cell is looked up by column name in the result row, so a field missing from
                // a row is not filled from anywhere else.
                dr[dc.ColumnName] = (object)row[dc.ColumnName] ?? DBNull.Value;

            }

            dt.Rows.Add(dr);
        }

        return dt;
    }


}
