/*
 * Wraps Azure Resource Manager REST calls for Log Analytics: listing, creating and deleting
 * workspaces and their data sources, reading tables and shared keys, and running queries. Every
 * public method first gets headers from GetRequiredHeaders and builds a subscription-scoped
 * relative path. It passes that path to RequestManager and blocks on Task.Run(...).Result, so
 * callers get plain values and failures come back wrapped in an AggregateException.
 * SubscriptionId, RequestManager and the existence and fetch helpers come from the base class.
 * CreateOrUpdateWorkSpace chains several of these calls, and the two query overloads differ only
 * in how they encode the query text.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using System.Net.Http;
using LaEntities = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Client for Azure Log Analytics REST API operations (Workspaces, Data Sources).
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="AzureRestApiClientLogAnalytics"/> class.
/// </remarks>
/// <param name="tenantId">The Azure AD tenant ID.</param>
/// <param name="subscriptionId">The Azure subscription ID.</param>
/// <param name="tenantApplicationId">The application (client) ID.</param>
/// <param name="tenantApplicationSecret">The application client secret.</param>
/// <param name="httpClientFactory">The HTTP client factory.</param>
public class AzureRestApiClientLogAnalytics(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// Workspaces, data sources and shared keys all use this version; table listing uses
    /// ApiVersionTables, and the query methods carry their own fixed version inline.
    /// </summary>
    private const string ApiVersionMonitor = "2015-11-01-preview";
    private const string ApiVersionTables = "2022-10-01";
    private const string MicrosoftOperationalinsights = "Microsoft.OperationalInsights";
    private const string WorkspaceResourceType = "workspaces";

    /// <summary>
    /// Gets the Azure Activity Log data sources for a workspace.
    /// </summary>
    public LaEntities.DataSource[] GetDataSourcesAzureActivityLog(string resourceGroupName, string workspaceName)
    {
        // The header set is built once and reused for the single request below.
        HeaderParameters headerParameters = GetRequiredHeaders();

        // The enum member name is interpolated into the OData $filter, so the service returns only
        // Azure Activity Log sources; the method unwraps the list result and returns just its
        // DataSources array.
        return Task.Run(async () =>
            await RequestManager.Get<LaEntities.DataSourceListResult>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/workspaces/{workspaceName}/dataSources?" +
                $"$filter=kind eq '{DataSourceKind.AzureActivityLog}'&" +
                $"api-version={ApiVersionMonitor}", "application/json", headerParameters)).Result.DataSources;
    }

    /// <summary>
    /// Gets the Windows Event data sources for a workspace.
    /// </summary>
    public LaEntities.DataSourceWindowsEvent[] GetDataSourcesWindowsEvent(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Same path and filter shape as the Activity Log lookup, but the result is deserialized
        // into the Windows Event list type, which carries that kind's properties.
        return Task.Run(async () =>
            await RequestManager.Get<LaEntities.DataSourceWindowsEventListResult>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/workspaces/{workspaceName}/dataSources?" +
                $"$filter=kind eq '{DataSourceKind.WindowsEvent}'&" +
                $"api-version={ApiVersionMonitor}", "application/json", headerParameters)).Result.DataSources;
    }

    /// <summary>
    /// Creates an Azure Activity Log data source on the specified workspace.
    /// </summary>
    public LaEntities.DataSource CreateAzureActivityLogDataSource(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Links the workspace to the subscription's management event types under
        // microsoft.insights, and sends the kind as the enum member name.
        var dataSource = new
        {
            properties = new { linkedResourceId = "/subscriptions/" + SubscriptionId + "/providers/microsoft.insights/eventtypes/management" },
            kind = DataSourceKind.AzureActivityLog.ToString()
        };

        // The data source name is the subscription ID with its dashes removed, for example
        // "ab-12-cd" becomes "ab12cd", so repeated calls for one subscription and workspace PUT
        // the same resource instead of adding new ones.
        return Task.Run(async () =>
            await RequestManager.Put<LaEntities.DataSource>(
                $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/" +
                $"dataSources/{SubscriptionId.Replace("-", "")}?api-version={ApiVersionMonitor}", "application/json", headerParameters, dataSource)).Result;
    }

    /// <summary>
    /// Creates a Windows Event log data source on the specified workspace.
    /// </summary>
    public LaEntities.DataSourceWindowsEvent CreateWindowsEventLogDataSource(string resourceGroupName, string workspaceName, string eventLogName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Subscribes the named event log at all three levels (Error, Warning and Information);
        // callers cannot narrow this.
        var dataSource = new
        {
            properties = new
            {
                eventLogName = eventLogName,
                eventTypes = new[]
                {
                    new { eventType = "Error" },
                    new { eventType = "Warning" },
                    new { eventType = "Information" }
                }
            },
            kind = DataSourceKind.WindowsEvent.ToString()
        };

        // A fresh GUID is placed in the name on every call, so calling twice with the same
        // eventLogName creates two separate data sources rather than updating one.
        return Task.Run(async () =>
            await RequestManager.Put<LaEntities.DataSourceWindowsEvent>(
                $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/" +
                $"dataSources/DataSource_WindowsEvent_{Guid.NewGuid()}?api-version={ApiVersionMonitor}", "application/json", headerParameters, dataSource)).Result;
    }

    /// <summary>
    /// Deletes a data source from a Log Analytics workspace.
    /// </summary>
    public void DeleteDataSource(string resourceGroupName, string workspaceName, string dataSourceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // The delete response is discarded, but reading .Result still blocks until the request
        // finishes and rethrows any failure.
        _ = Task.Run(async () => await RequestManager.Delete(
            $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
            $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/" +
            $"dataSources/{dataSourceName}?api-version={ApiVersionMonitor}", headerParameters)).Result;
    }

    /// <summary>
    /// Gets all Log Analytics workspaces in the subscription.
    /// </summary>
    public LaEntities.WorkspaceListResult GetWorkspaces()
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // No resource group appears in the path, so the listing covers the whole subscription; the
        // wrapper object is returned as is.
        return Task.Run(async () =>
            await RequestManager.Get<LaEntities.WorkspaceListResult>(
                $"subscriptions/{SubscriptionId}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}?" +
                $"api-version={ApiVersionMonitor}", "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Gets the WindowsEvent data sources configured on a workspace.
    /// </summary>
    public object GetWorkspacesData(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Uses the same WindowsEvent filter as GetDataSourcesWindowsEvent, with the kind written
        // as a literal, and returns the response deserialized as a plain object rather than a
        // typed entity.
        return Task.Run(async () =>
            await RequestManager.Get<object>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/dataSources?$filter=kind eq 'WindowsEvent'&" +
                $"api-version={ApiVersionMonitor}", "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Gets all tables in a Log Analytics workspace.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics.AzureLogAnalyticsTableItem[] GetWorkspaceTables(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Uses the newer tables API version; the null-conditional returns null when the response
        // body deserializes to nothing.
        return Task.Run(async () =>
            await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics.AzureLogAnalyticsTables>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/tables?" +
                $"api-version={ApiVersionTables}", "application/json", headerParameters)).Result?.Items;
    }

    /// <summary>
    /// Gets the shared keys for a Log Analytics workspace.
    /// </summary>
    public LaEntities.WorkspaceSharedKeys GetWorkspaceSharedKeys(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // The shared keys are fetched with a POST that sends no body.
        return Task.Run(async () =>
            await RequestManager.Post<LaEntities.WorkspaceSharedKeys>(
                $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}/sharedKeys?api-version={ApiVersionMonitor}", "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Creates or updates a Log Analytics workspace.
    /// </summary>
    public LaEntities.Workspace CreateOrUpdateWorkSpace(string resourceGroupName, string workspaceName, string locationName, SkuNameEnum workspaceSku, int retentionInDays)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Existence decides between updating the fetched workspace and creating a new one plus its
        // Activity Log source.
        var resourceExists = CheckResourceExistence(resourceGroupName, MicrosoftOperationalinsights, WorkspaceResourceType, workspaceName, ApiVersionMonitor);

        if (resourceExists)
        {
            // The current workspace is fetched in full so that the PUT below resends all of its
            // existing settings.
            LaEntities.Workspace workspace = GetResource<LaEntities.Workspace>(resourceGroupName, MicrosoftOperationalinsights, WorkspaceResourceType, workspaceName, ApiVersionMonitor);

            // Only retention is changed; the locationName and workspaceSku arguments are not
            // applied to a workspace that already exists.
            workspace.Properties.RetentionInDays = retentionInDays;

            return Task.Run(async () =>
                await RequestManager.Put<LaEntities.Workspace>(
                    $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                    $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}?api-version={ApiVersionMonitor}", "application/json", headerParameters, workspace)).Result;
        }

        // Body for a new workspace: location, SKU name taken from the enum member name, and
        // retention.
        var createWorkspace = new
        {
            location = locationName,
            properties = new
            {
                sku = new { name = workspaceSku.ToString() },
                retentionInDays
            }
        };

        var createdWorkSpace = Task.Run(async () =>
            await RequestManager.Put<LaEntities.Workspace>(
                $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}?api-version={ApiVersionMonitor}", "application/json", headerParameters, createWorkspace)).Result;

        // The Activity Log data source is added only on the create path, after the workspace PUT
        // has returned; its result is dropped and the created workspace is returned.
        _ = CreateAzureActivityLogDataSource(resourceGroupName, workspaceName);
        return createdWorkSpace;
    }

    /// <summary>
    /// Deletes a Log Analytics workspace.
    /// </summary>
    public void DeleteWorkspace(string resourceGroupName, string workspaceName)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();
        _ = Task.Run(async () => await RequestManager.Delete(
            $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
            $"providers/{MicrosoftOperationalinsights}/{WorkspaceResourceType}/{workspaceName}?api-version={ApiVersionMonitor}", headerParameters)).Result;
    }

    /// <summary>
    /// Queries Log Analytics by type and optional category.
    /// </summary>
    public LogAnanlyticQueryResult QueryLogAnalytics(string resourceGroupName, string workspaceName, string type, string category)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // Values are escaped for KQL only, not URL-encoded as in the other overload; for example
        // the type O'Brien becomes where Type == 'O\'Brien'.
        string query = "query=search * | where Type == '" + EscapeKqlString(type) + "'";
        // A null or empty category adds no second filter, so the search matches on Type alone.
        if (!string.IsNullOrEmpty(category))
        {
            query += " | where Category == '" + EscapeKqlString(category) + "'";
        }

        // The query text is appended directly after "query?" and goes to the workspace query
        // endpoint.
        return Task.Run(async () =>
            await RequestManager.Get<LogAnanlyticQueryResult>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/workspaces/{workspaceName}/query?" +
                query + "&api-version=2017-10-01", "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Queries Log Analytics using a custom KQL query string.
    /// </summary>
    public LogAnanlyticQueryResult QueryLogAnalytics(string resourceGroupName, string workspaceName, string query)
    {
        HeaderParameters headerParameters = GetRequiredHeaders();

        // The caller's whole KQL text is URL-encoded, so a space becomes %20 and a pipe %7C before
        // it is appended as the query parameter.
        return Task.Run(async () =>
            await RequestManager.Get<LogAnanlyticQueryResult>(
                $"subscriptions/{SubscriptionId}/" +
                $"resourcegroups/{resourceGroupName}/" +
                $"providers/{MicrosoftOperationalinsights}/workspaces/{workspaceName}/query?" +
                "query=" + Uri.EscapeDataString(query) + "&api-version=2017-10-01", "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Makes a value safe to place inside a single-quoted KQL string literal.
    /// </summary>
    private static string EscapeKqlString(string value)
    {
        // Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        // not doubled again: it's becomes it\'s, and a\b becomes a\\b; in the other order it's
        // would become it\\'s. A null input returns null, which the string concatenation in the
        // caller turns into an empty literal ''.
        return value?.Replace("\\", "\\\\").Replace("'", "\\'");
    }
}
