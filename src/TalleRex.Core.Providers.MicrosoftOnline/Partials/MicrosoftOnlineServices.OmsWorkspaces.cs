using System.Globalization;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The Log Analytics (OMS) workspaces of the organization's Azure subscription, the Windows event logs they
/// collect, their shared keys and the activity alerts they hold (Core.Server's MicrosoftOnlineServicesController.ThreatProtection).
/// </summary>
public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>The AzureActivity category that Azure Monitor alerts are written under.</summary>
    private const string ActivityAlertCategory = "Alert";

    private AzureRestApiClientLogAnalytics GetLogAnalyticsClient(OrganizationO365Settings o365Settings)
    {
        GetClientParameters(o365Settings, out var callerToken, out var subscriptionId);
        return new AzureRestApiClientLogAnalytics(callerToken, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
    }

    public AzureOMSWorkspace[] GetAzureOMSWorkspaces(OrganizationO365Settings o365Settings)
    {
        var result = GetLogAnalyticsClient(o365Settings).GetWorkspaces();
        return result?.Workspaces?.Select(w => Convert(w, [])).ToArray() ?? [];
    }

    /// <summary>
    /// Creates the workspace or updates its SKU and retention, then has it collect the Azure activity log and
    /// each Windows event log named that it doesn't collect yet.
    /// </summary>
    public AzureOMSWorkspace CreateOrUpdateAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName,
        string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum skuName)
    {
        var client = GetLogAnalyticsClient(o365Settings);
        var workspace = client.CreateOrUpdateWorkSpace(resourceGroupName, workspaceName, azureLocation, skuName, retentionInDays);

        if (!(client.GetDataSourcesAzureActivityLog(resourceGroupName, workspaceName) ?? []).Any())
        {
            client.CreateAzureActivityLogDataSource(resourceGroupName, workspaceName);
        }

        var collected = CollectedEventLogs(client, resourceGroupName, workspaceName);
        foreach (var eventLog in (windowsEventLogNames ?? []).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct(StringComparer.OrdinalIgnoreCase))
        {
            if (!collected.ContainsKey(eventLog))
            {
                client.CreateWindowsEventLogDataSource(resourceGroupName, workspaceName, eventLog);
            }
        }

        return Convert(workspace, windowsEventLogNames ?? []);
    }

    public void RemoveAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
    {
        GetLogAnalyticsClient(o365Settings).DeleteWorkspace(resourceGroupName, workspaceName);
    }

    public AzureOmsWorkspaceSharedKeys GetAzureOmsWorkspaceSharedKeys(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
    {
        var keys = GetLogAnalyticsClient(o365Settings).GetWorkspaceSharedKeys(resourceGroupName, workspaceName);
        return keys == null ? null : new AzureOmsWorkspaceSharedKeys { PrimarySharedKey = keys.PrimarySharedKey, SecondarySharedKey = keys.SecondarySharedKey };
    }

    /// <summary>Starts (on) or stops collecting a Windows event log in the workspace; a log already in that state is left as it is.</summary>
    public void SetupAzureOmsWorkspaceEventLog(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string eventLog, bool on)
    {
        var client = GetLogAnalyticsClient(o365Settings);
        var collected = CollectedEventLogs(client, resourceGroupName, workspaceName);
        if (on && !collected.ContainsKey(eventLog))
        {
            client.CreateWindowsEventLogDataSource(resourceGroupName, workspaceName, eventLog);
        }
        else if (!on && collected.TryGetValue(eventLog, out var dataSources))
        {
            foreach (var name in dataSources)
            {
                client.DeleteDataSource(resourceGroupName, workspaceName, name);
            }
        }
    }

    /// <summary>The Azure Monitor alerts of the workspace's AzureActivity table, newest first.</summary>
    public AzureActivityItem[] QueryAzureActivityAlerts(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
    {
        var result = GetLogAnalyticsClient(o365Settings).QueryLogAnalytics(resourceGroupName, workspaceName, "AzureActivity", ActivityAlertCategory);
        var items = new List<AzureActivityItem>();
        foreach (var table in result?.Tables ?? [])
        {
            var columns = table.Colunns ?? [];
            foreach (var row in table.Rows ?? [])
            {
                var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (var i = 0; i < columns.Length && i < row.Length; i++)
                {
                    fields[columns[i].Name] = row[i];
                }

                items.Add(new AzureActivityItem
                {
                    TimeGenerated = DateTime.TryParse(fields.GetValueOrDefault("TimeGenerated"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time) ? time : null,
                    OperationName = fields.GetValueOrDefault("OperationNameValue") ?? fields.GetValueOrDefault("OperationName"),
                    Level = fields.GetValueOrDefault("Level"),
                    ActivityStatus = fields.GetValueOrDefault("ActivityStatusValue") ?? fields.GetValueOrDefault("ActivityStatus"),
                    ResourceGroup = fields.GetValueOrDefault("ResourceGroup"),
                    Resource = fields.GetValueOrDefault("Resource"),
                    Caller = fields.GetValueOrDefault("Caller"),
                    Fields = fields
                });
            }
        }

        Log.WriteInfo($"QueryAzureActivityAlerts: {items.Count} alert(s) in workspace {workspaceName}.");
        return items.OrderByDescending(i => i.TimeGenerated).ToArray();
    }

    /// <summary>The Windows event logs the workspace collects, each with the names of its data sources.</summary>
    private static Dictionary<string, List<string>> CollectedEventLogs(AzureRestApiClientLogAnalytics client, string resourceGroupName, string workspaceName)
    {
        return (client.GetDataSourcesWindowsEvent(resourceGroupName, workspaceName) ?? [])
            .Where(d => !string.IsNullOrWhiteSpace(d.Properties?.EventLogName))
            .GroupBy(d => d.Properties.EventLogName, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Select(d => d.Name).ToList(), StringComparer.OrdinalIgnoreCase);
    }
}
