using System.Globalization;
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Client for the Azure Monitor REST API of a subscription: data collection endpoints, rules and
/// their associations, and metrics of a resource. (Alerts and action groups are in
/// <see cref="AzureRestApiClientMonitor"/>.) Each public method blocks until its requests finish.
/// </summary>
/// <param name="tenantId">The Azure AD tenant (id or domain name).</param>
/// <param name="subscriptionId">The Azure subscription ID.</param>
/// <param name="tenantApplicationId">The application (client) ID.</param>
/// <param name="tenantApplicationSecret">The application client secret.</param>
/// <param name="httpClientFactory">The HTTP client factory.</param>
public class AzureRestApiClientAzureMonitor(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    private const string ApiVersionDataCollection = "2022-06-01";
    private const string ApiVersionMetrics = "2023-10-01";
    private const string MicrosoftInsights = "Microsoft.Insights";
    private const string ApiVersionMonitoredObjects = "2021-09-01-preview";
    private const int MaxListPages = 100;

    /// <summary>
    /// The tenant's monitored object (the Azure Monitor resource that stands for the tenant's
    /// Windows client devices) is named by the tenant id.
    /// </summary>
    private readonly string _tenantId = tenantId;

    /// <summary>
    /// Gets the data collection endpoints of the whole subscription.
    /// </summary>
    public AzureDataCollectionEndpointItem[] GetDataCollectionEndpoints()
    {
        return GetAllPages<AzureDataCollectionEndpointItem>(
            $"subscriptions/{SubscriptionId}/providers/{MicrosoftInsights}/dataCollectionEndpoints?api-version={ApiVersionDataCollection}",
            "data collection endpoints");
    }

    /// <summary>
    /// Gets the associations of every data collection rule in the resource group (the rules are
    /// listed first, then each rule's associations).
    /// </summary>
    public DataCollectionRuleAssociation[] GetDataCollectionRuleAssociations(string resourceGroupName)
    {
        var rules = GetAllPages<GenericResource>(
            $"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/{MicrosoftInsights}/dataCollectionRules?api-version={ApiVersionDataCollection}",
            "data collection rules");

        return rules
            .Where(rule => !string.IsNullOrEmpty(rule.Id))
            .SelectMany(rule => GetAllPages<DataCollectionRuleAssociation>(
                $"{rule.Id!.TrimStart('/')}/associations?api-version={ApiVersionDataCollection}",
                "data collection rule associations"))
            .ToArray();
    }

    /// <summary>
    /// Gets the data collection rule associations of one resource, named by its resource id.
    /// </summary>
    public DataCollectionRuleAssociation[] GetObjectDataCollectionRuleAssociations(string objectId)
    {
        return GetAllPages<DataCollectionRuleAssociation>(
            $"{objectId.TrimStart('/')}/providers/{MicrosoftInsights}/dataCollectionRuleAssociations?api-version={ApiVersionDataCollection}",
            "data collection rule associations");
    }

    /// <summary>
    /// Associates a data collection rule with the tenant's monitored object, so that the Azure
    /// Monitor agent on the tenant's Windows client devices collects what the rule names: the
    /// monitored object is created (or updated) in azureLocation, then the association, named
    /// after the rule, is put on it. The caller needs the Monitored Objects Contributor role.
    /// </summary>
    public AssociateDataCollectionRuleResponse AssociateDataCollectionRule(string azureLocation, string resourceGroupName, string ruleName)
    {
        var requiredHeaders = GetRequiredHeaders();
        var monitoredObject = $"providers/{MicrosoftInsights}/monitoredObjects/{_tenantId}";

        Task.Run(async () =>
        {
            return await RequestManager.Put($"{monitoredObject}?api-version={ApiVersionMonitoredObjects}", "application/json", requiredHeaders,
                new { properties = new { location = azureLocation } });
        }).Wait();

        var association = new
        {
            properties = new
            {
                dataCollectionRuleId = $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/{MicrosoftInsights}/dataCollectionRules/{ruleName}"
            }
        };

        return Task.Run(async () =>
        {
            return await RequestManager.Put<AssociateDataCollectionRuleResponse>(
                $"{monitoredObject}/providers/{MicrosoftInsights}/dataCollectionRuleAssociations/{ruleName}?api-version={ApiVersionMonitoredObjects}",
                "application/json", requiredHeaders, association);
        }).Result;
    }

    /// <summary>
    /// Gets the data collection rules of a resource group, in the portal's form (see
    /// <see cref="DataCollectionRuleConverter"/>). subscriptionId names the subscription to list
    /// (the client's own when empty).
    /// </summary>
    public DataCollectionRuleModel[] GetDataCollectionRules(string resourceGroupName, string subscriptionId)
    {
        var subscription = string.IsNullOrEmpty(subscriptionId) ? SubscriptionId : subscriptionId;
        return GetAllPages<DataCollectionRule>(
                $"subscriptions/{subscription}/resourceGroups/{resourceGroupName}/providers/{MicrosoftInsights}/dataCollectionRules?api-version={ApiVersionDataCollection}",
                "data collection rules")
            .Select(DataCollectionRuleConverter.ToModel)
            .ToArray();
    }

    /// <summary>
    /// Creates or updates (PUT) a Windows data collection rule: an existing rule is written at its
    /// resource id keeping its location, a new one is made by name in the request's resource group
    /// and location. Returns the rule's resource id.
    /// </summary>
    public string UpdateDataCollectionRule(UpdateDataCollectionRuleRequest request)
    {
        var requiredHeaders = GetRequiredHeaders();
        var model = request.DataCollectionRule;
        var path = !string.IsNullOrEmpty(model.Id)
            ? model.Id.TrimStart('/')
            : $"subscriptions/{SubscriptionId}/resourceGroups/{request.ResourceGroupName}/providers/{MicrosoftInsights}/dataCollectionRules/{model.Name}";

        var location = request.Location;
        if (!string.IsNullOrEmpty(model.Id))
        {
            var existing = Task.Run(async () =>
            {
                return await RequestManager.Get<DataCollectionRule>($"{path}?api-version={ApiVersionDataCollection}", "application/json", requiredHeaders);
            }).Result;
            location = existing?.Location ?? location;
        }

        var body = new
        {
            location,
            kind = "Windows",
            properties = DataCollectionRuleConverter.ToProperties(model, request.WorkspaceResourceId)
        };

        var saved = Task.Run(async () =>
        {
            return await RequestManager.Put<DataCollectionRule>($"{path}?api-version={ApiVersionDataCollection}", "application/json", requiredHeaders, body);
        }).Result;

        return saved?.Id;
    }

    /// <summary>
    /// Deletes an association. Id is the association's resource id as listed (it ends with its
    /// name); an id that does not end with the name is taken as the associated resource, and the
    /// association below it is deleted.
    /// </summary>
    public void DeleteAssociation(string id, string name)
    {
        var requiredHeaders = GetRequiredHeaders();
        var path = id.TrimStart('/');
        if (!path.EndsWith("/" + name, StringComparison.OrdinalIgnoreCase))
        {
            path += $"/providers/{MicrosoftInsights}/dataCollectionRuleAssociations/{name}";
        }

        Task.Run(async () =>
        {
            return await RequestManager.Delete($"{path}?api-version={ApiVersionDataCollection}", requiredHeaders);
        }).Wait();
    }

    /// <summary>
    /// Deletes a data collection rule of the subscription.
    /// </summary>
    public void DeleteDataCollectionRule(string ruleName, string resourceGroupName)
    {
        var requiredHeaders = GetRequiredHeaders();

        Task.Run(async () =>
        {
            return await RequestManager.Delete($"subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/" +
                $"providers/{MicrosoftInsights}/dataCollectionRules/{ruleName}?api-version={ApiVersionDataCollection}", requiredHeaders);
        }).Wait();
    }

    /// <summary>
    /// Queries metrics of one resource over [from, to]. metricNames and aggregation are
    /// comma-separated lists as the API takes them; interval (e.g. PT1H), filter (e.g. "Tier eq '*'"
    /// to split by a dimension), top and orderBy are sent only when given. Each time series becomes
    /// one series named by its first dimension value, its points holding the first aggregation
    /// asked for.
    /// </summary>
    public AzureMetricQueryResult QueryMetrics(string resourceId, string metricNames, string aggregation, DateTime from, DateTime to,
        string interval, string filter, int? top, string orderBy)
    {
        var requiredHeaders = GetRequiredHeaders();

        var uri = $"{resourceId.TrimStart('/')}/providers/{MicrosoftInsights}/metrics?api-version={ApiVersionMetrics}" +
            $"&metricnames={Uri.EscapeDataString(metricNames)}" +
            $"&timespan={Uri.EscapeDataString(from.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) + "/" + to.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture))}";
        if (!string.IsNullOrEmpty(aggregation)) uri += $"&aggregation={Uri.EscapeDataString(aggregation)}";
        if (!string.IsNullOrEmpty(interval)) uri += $"&interval={Uri.EscapeDataString(interval)}";
        if (!string.IsNullOrEmpty(filter)) uri += $"&$filter={Uri.EscapeDataString(filter)}";
        if (top.HasValue) uri += $"&top={top.Value.ToString(CultureInfo.InvariantCulture)}";
        if (!string.IsNullOrEmpty(orderBy)) uri += $"&orderby={Uri.EscapeDataString(orderBy)}";

        var response = Task.Run(async () =>
        {
            return await RequestManager.Get<MetricsResponse>(uri, "application/json", requiredHeaders);
        }).Result;

        return ToMetricQueryResult(response, aggregation);
    }

    private static AzureMetricQueryResult ToMetricQueryResult(MetricsResponse response, string aggregation)
    {
        // The first aggregation asked for picks the value of each sample; Average is the API's
        // default when none is named.
        var first = (aggregation ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).FirstOrDefault() ?? "Average";
        Func<MetricsResponse.Sample, double?> value = first.ToLowerInvariant() switch
        {
            "total" => s => s.Total,
            "minimum" => s => s.Minimum,
            "maximum" => s => s.Maximum,
            "count" => s => s.Count,
            _ => s => s.Average
        };

        return new AzureMetricQueryResult
        {
            Series = (response?.Value ?? [])
                .SelectMany(metric => metric.Timeseries ?? [])
                .Select(series => new AzureMetricSeries
                {
                    DimensionValue = series.MetadataValues?.FirstOrDefault()?.Value,
                    Points = (series.Data ?? []).Select(s => new AzureMetricPoint { TimeStamp = s.TimeStamp, Value = value(s) }).ToArray()
                })
                .ToArray()
        };
    }

    /// <summary>
    /// Reads every page of a Resource Manager list, following nextLink (at most MaxListPages pages).
    /// </summary>
    private T[] GetAllPages<T>(string uri, string what)
    {
        var all = new List<T>();
        var pageCount = 0;

        while (!string.IsNullOrEmpty(uri))
        {
            if (pageCount >= MaxListPages)
            {
                throw new InvalidOperationException($"Listing {what} did not finish within {MaxListPages} pages");
            }

            var requiredHeaders = GetRequiredHeaders();
            var requestUri = uri;
            var page = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureArmPage<T>>(requestUri, "application/json", requiredHeaders);
            }).Result;

            if (page?.Value != null)
            {
                all.AddRange(page.Value);
            }

            // Requests are built relative to the management endpoint, so its absolute part is cut
            // from the nextLink.
            uri = string.IsNullOrEmpty(page?.NextLink) ? null : page.NextLink.Replace(Http.AzureRestApiRequestManager.ManagementUrl, string.Empty);
            pageCount++;
        }

        return all.ToArray();
    }
}
