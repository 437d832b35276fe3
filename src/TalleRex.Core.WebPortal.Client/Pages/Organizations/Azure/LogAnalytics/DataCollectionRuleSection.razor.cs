/*
 * Manages the data collection rules of one Azure Log Analytics workspace in an organization. Rules
 * are loaded through the devices controller, opened in a modal for adding or editing, sent to the
 * controller's update call inside a background action, and deleted after a browser confirmation. A
 * version counter links each Update call to the loads it triggers, so rules fetched for a
 * workspace that has since been replaced are dropped instead of shown. Static helpers decide which
 * data-source labels a rule gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

public partial class DataCollectionRuleSection
{
    private SimpleTable<DataCollectionRuleUi>? _table;
    private DataCollectionRuleUi? _selectedRule;

    /// <summary>
    /// Set while a delete is running, so a second delete request is ignored until the first one
    /// finishes.
    /// </summary>
    private bool _isDeletingRule;
    /// <summary>
    /// Incremented by each Update call. A load whose captured value no longer equals this counter
    /// belongs to an earlier workspace.
    /// </summary>
    private int _workspaceVersion;
    /// <summary>
    /// Holds the rules from the latest load that still matched the current workspace. Update clears
    /// it when the workspace changes.
    /// </summary>
    private DataCollectionRuleUi[] _rules = [];
    /// <summary>
    /// Records the version seen by the most recent GetDataCollectionRules call. It starts at -1 so
    /// it matches no version until a load has run.
    /// </summary>
    private int _workspaceLoadAttemptVersion = -1;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDevicesController Controller { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public AzureWorkspaceSimplifyUi? Workspace { get; set; }

    [CascadingParameter]
    public Client.Shared.Notifications.BackgroundActions? BackgroundActions { get; set; }

    private DataCollectionRuleModal? _modalDialog;

    private async Task DeleteDataCollectionRule(DataCollectionRuleUi dataCollectionRule)
    {
        var workspace = Workspace;

        if (workspace is null || _isDeletingRule)
        {
            return;
        }

        var confirmed = await Js.Confirm(
            LocalizationHelper.LocalizeFormat<DataCollectionRuleSection>(this, "Delete.Confirm", dataCollectionRule.Name ?? string.Empty),
            "brilalin-trash");

        if (!confirmed)
        {
            return;
        }

        _isDeletingRule = true;

        try
        {
            // The spinner is scoped to the try block, so it is disposed before the catch shows an
            // error toast.
            await using var spinner = await Js.ShowSpinner(LocalizationHelper.Localize<DataCollectionRuleSection>(this, "Init.Delete"), false);

            await Controller.DeleteDataCollectionRule(
                dataCollectionRule.Name ?? string.Empty,
                workspace.CustomerId ?? string.Empty,
                OrgItemId,
                workspace.SubscriptionId ?? string.Empty);

            await _table.Reload();

            await Js.ToastSuccess(LocalizationHelper.Localize<DataCollectionRuleSection>(this, "Success.Delete"), timeout: 5000);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, timeoutMs: 5000);
        }
        finally
        {
            // Resetting the flag in finally means a failed delete does not block later deletes.
            _isDeletingRule = false;
        }
    }

    private async Task AddNewRule()
    {
        if (Workspace is null)
        {
            return;
        }

        // A new empty rule is passed to the modal for creation, whereas EditRule passes the
        // existing row object.
        _selectedRule = new DataCollectionRuleUi();
        await _modalDialog!.OpenDialog(_selectedRule);
    }

    public async Task Update(AzureWorkspaceSimplifyUi workspace)
    {
        // Taking a new version first marks any load still running for the previous workspace as
        // stale.
        var version = ++_workspaceVersion;

        Workspace = workspace;

        _rules = Array.Empty<DataCollectionRuleUi>();
        _selectedRule = null;

        await using var spinner = await Js.ShowSpinner(null, true);

        // Reloads repeat until GetDataCollectionRules has recorded this version, or until a later
        // Update takes over. For example, an Update at version 3 loops until
        // _workspaceLoadAttemptVersion is 3, but stops at once if another Update has moved the
        // counter to 4.
        while (true)
        {
            await _table!.Reload();

            if (version != _workspaceVersion || _workspaceLoadAttemptVersion == version)
            {
                break;
            }
        }
    }

    private async Task<DataCollectionRuleUi[]> GetDataCollectionRules()
    {
        // The version is captured before any await, so the result can be checked against Update
        // calls made while the request is in flight.
        var version = _workspaceVersion;
        _workspaceLoadAttemptVersion = version;

        var workspace = Workspace;
        if (workspace is null)
        {
            if (version == _workspaceVersion && Workspace is null)
            {
                _rules = Array.Empty<DataCollectionRuleUi>();
            }

            return Array.Empty<DataCollectionRuleUi>();
        }

        var customerId = workspace.CustomerId ?? string.Empty;
        var subscriptionId = workspace.SubscriptionId ?? string.Empty;

        var rules = await Controller.GetDataCollectionRules(OrgItemId, customerId, subscriptionId);

        // The fetched rules are stored only if no Update ran meanwhile and Workspace still has the
        // same ids. For example, a load started at version 2 that returns after the counter moved
        // to 3 leaves _rules untouched.
        if (version == _workspaceVersion && WorkspaceMatches(customerId, subscriptionId))
        {
            _rules = rules;
        }

        // A stale load returns an empty array. A current load returns _rules, which still holds
        // the earlier array if the ids no longer matched.
        return version == _workspaceVersion ? _rules : Array.Empty<DataCollectionRuleUi>();
    }

    private async Task ProcessDataCollectionRule(DataCollectionRuleUi dataCollectionRule)
    {
        var workspace = Workspace;

        if (workspace is null)
        {
            return;
        }

        // The ids are captured before the background action, so the update targets the workspace
        // shown when it started, even if Workspace changes meanwhile.
        var customerId = workspace.CustomerId ?? string.Empty;
        var subscriptionId = workspace.SubscriptionId ?? string.Empty;

        await using var spinner = await Js.ShowSpinner(null, true);

        await BackgroundActions!.RunActionAsync(
                async () =>
                {
                    await Controller.UpdateDataCollectionRule(
                        dataCollectionRule,
                        customerId,
                        OrgItemId,
                        subscriptionId);

                    // The table is reloaded only if the section still shows the workspace the rule
                    // was saved to.
                    if (WorkspaceMatches(customerId, subscriptionId))
                    {
                        await _table.Reload();
                    }
                },
                LocalizationHelper.Localize<DataCollectionRuleSection>(this, "Rule.Init"),
                LocalizationHelper.Localize<DataCollectionRuleSection>(this, "Rule.Success"),
                ""
            );
    }

    private async Task EditRule(DataCollectionRuleUi dataCollectionRule)
    {
        if (Workspace is null)
        {
            return;
        }

        _selectedRule = dataCollectionRule;
        await _modalDialog!.OpenDialog(_selectedRule);
    }

    private IReadOnlyList<string> GetDataSources(DataCollectionRuleUi dataCollectionRule)
    {
        var dataSources = new List<string>();

        // A section is listed only when it is present and has some setting. For example, event
        // logs whose only custom entry is blank, with no levels and security events off, add no
        // label.
        if (dataCollectionRule.PerformanceCounters is not null && PerformanceCountersSetUp(dataCollectionRule.PerformanceCounters))
        {
            dataSources.Add(LocalizationHelper.Localize<DataCollectionRuleSection>(this, "DataSource.PerformanceCounters"));
        }

        if (dataCollectionRule.EventLogs is not null && EventsLogsSetUp(dataCollectionRule.EventLogs))
        {
            dataSources.Add(LocalizationHelper.Localize<DataCollectionRuleSection>(this, "DataSource.WindowsEventLogs"));
        }

        return dataSources;
    }

    private bool WorkspaceMatches(string customerId, string subscriptionId)
    {
        // Null ids compare as empty strings under ordinal matching, the same way the callers
        // captured them.
        return Workspace is not null
               && string.Equals(Workspace.CustomerId ?? string.Empty, customerId, StringComparison.Ordinal)
               && string.Equals(Workspace.SubscriptionId ?? string.Empty, subscriptionId, StringComparison.Ordinal);
    }

    private static string GetDisplayValue(string? value)
    {
        // Null, empty and whitespace-only values all display as a dash.
        return string.IsNullOrWhiteSpace(value) ? "—" : value;
    }

    private static bool EventsLogsSetUp(EventLogsUi eventLogs)
    {
        return CustomSetUp(eventLogs.Custom)
               || LogLevelsSetup(eventLogs.ApplicationEventsLogsLevels)
               || LogLevelsSetup(eventLogs.SystemEventsLogsLevels)
               || eventLogs.IncludeSecurityEvents;
    }

    private static bool CustomSetUp(string[]? custom)
    {
        // Whitespace-only entries do not count, so an array like [" ", ""] is treated as not set
        // up.
        return custom is not null && custom.Any(value => !string.IsNullOrWhiteSpace(value));
    }

    private static bool LogLevelsSetup(int[]? logLevels)
    {
        // Only checks that at least one entry exists, not which levels are listed, so [0] counts
        // as set up.
        return logLevels is { Length: > 0 };
    }

    private static bool SpecificCountersSetup(PerformanceCountersUi counters)
    {
        return counters.IncludeNetworkData || counters.IncludeDiskData || counters.IncludeMemoryData || counters.IncludeCpuData;
    }

    private static bool PerformanceCountersSetUp(PerformanceCountersUi counters)
    {
        // Custom counters need at least one non-blank name; otherwise any one of the four built-in
        // categories is enough.
        return CustomSetUp(counters.Custom) || SpecificCountersSetup(counters);
    }
}
