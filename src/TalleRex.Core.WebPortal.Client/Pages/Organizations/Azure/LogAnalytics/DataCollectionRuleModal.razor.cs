/*
 * Edits a data collection rule in a modal dialog. OpenDialog copies the given rule into a private
 * working copy and shows the dialog. SaveAsync reads the event log and performance counter choices
 * back from the child sections, rejects a rule with nothing selected, and passes a fresh copy to
 * OnOkClicked. A session counter, raised on each open and on each close outside a save, is
 * compared after the callback so a save only closes the dialog, shows an error or clears the
 * saving flag for the session it started in.
 */
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

public partial class DataCollectionRuleModal : ComponentBase
{
    private ModalDialog? _modalDialog;
    private EventLogsSection? _eventLogs;
    private PerformanceCountersSection? _performanceCounters;
    private DataCollectionRuleUi? _editingRule;
    private bool _validationResult = true;
    private bool _isSaving;
    /// <summary>
    /// A save captures this value at its start and only changes dialog state afterwards if the
    /// value is still the same.
    /// </summary>
    private int _dialogSessionVersion;
    private string? _saveErrorMessage;

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public EventCallback<DataCollectionRuleUi> OnOkClicked { get; set; }
    [Parameter] public AzureWorkspaceSimplifyUi Workspace { get; set; } = null!;

    public async Task OpenDialog(DataCollectionRuleUi dataCollectionRule)
    {
        // Opening while a save runs is ignored, so the running save keeps its session and its
        // working copy.
        if (_isSaving)
        {
            return;
        }

        _dialogSessionVersion++;

        // Editing a clone means changes from a cancelled dialog never reach the caller's object.
        _editingRule = CloneRule(dataCollectionRule);
        _editingRule.PerformanceCounters ??= new PerformanceCountersUi();
        _editingRule.EventLogs ??= new EventLogsUi();
        _validationResult = true;
        _saveErrorMessage = null;
        _isSaving = false;
        StateHasChanged();

        // Yielding gives the renderer a chance to apply the new working copy before the modal is
        // shown.
        await Task.Yield();
        await _modalDialog!.OpenDialog();
    }

    private async Task SaveAsync()
    {
        if (_isSaving || _editingRule is null)
        {
            return;
        }

        // Taken before the first await so later checks can tell whether the session changed while
        // the callback ran.
        var sessionVersion = _dialogSessionVersion;
        _isSaving = true;
        _saveErrorMessage = null;

        try
        {
            _editingRule.EventLogs = _eventLogs!.PopulateModel();
            _editingRule.PerformanceCounters = _performanceCounters!.PopulateModel();
            _editingRule.SubscriptionId = Workspace?.SubscriptionId ?? string.Empty;

            // Example: with all six performance flags off, no event levels, security events off
            // and Custom holding only "  ", the rule counts as empty, the callback is skipped and
            // the dialog stays open.
            _validationResult = !IsDataCollectionRuleEmpty(_editingRule);
            if (!_validationResult)
            {
                return;
            }

            // A second clone is passed so the caller never holds the object the dialog keeps
            // editing.
            await OnOkClicked.InvokeAsync(CloneRule(_editingRule));
            if (sessionVersion == _dialogSessionVersion)
            {
                await _modalDialog!.Close();
            }
        }
        catch (Exception ex)
        {
            // The exception message is kept for display, and the dialog stays open so the user can
            // retry.
            if (sessionVersion == _dialogSessionVersion)
            {
                _saveErrorMessage = ex.Message;
            }
        }
        finally
        {
            if (sessionVersion == _dialogSessionVersion)
            {
                // The flag is only cleared for the same session, so the guards in OpenDialog and
                // CloseDialogAsync stay in force until then.
                _isSaving = false;
            }
        }
    }

    private Task CloseDialogAsync()
    {
        if (_isSaving)
        {
            return Task.CompletedTask;
        }

        InvalidateDialogSession();
        return _modalDialog!.Close();
    }

    /// <summary>
    /// Runs when the dialog closes itself; during a save the session is kept so the save can still
    /// finish in it.
    /// </summary>
    private Task OnDialogClosed()
    {
        if (!_isSaving)
        {
            InvalidateDialogSession();
        }

        return Task.CompletedTask;
    }

    private void InvalidateDialogSession()
    {
        _dialogSessionVersion++;
    }

    private static DataCollectionRuleUi CloneRule(DataCollectionRuleUi source) => new()
    {
        Id = source.Id,
        Name = source.Name,
        SubscriptionId = source.SubscriptionId,
        PerformanceCounters = ClonePerformanceCounters(source.PerformanceCounters),
        EventLogs = CloneEventLogs(source.EventLogs)
    };

    /// <summary>
    /// A null source yields a default object, and ToArray gives the copy its own Custom array.
    /// </summary>
    private static PerformanceCountersUi ClonePerformanceCounters(PerformanceCountersUi? source) => source is null
        ? new PerformanceCountersUi()
        : new PerformanceCountersUi
        {
            SamplingFrequencyInSeconds = source.SamplingFrequencyInSeconds,
            IncludeCpuData = source.IncludeCpuData,
            IncludeMemoryData = source.IncludeMemoryData,
            IncludeDiskData = source.IncludeDiskData,
            IncludeNetworkData = source.IncludeNetworkData,
            IncludeSystemData = source.IncludeSystemData,
            IncludeProcessData = source.IncludeProcessData,
            Custom = source.Custom?.ToArray()
        };

    private static EventLogsUi CloneEventLogs(EventLogsUi? source) => source is null
        ? new EventLogsUi()
        : new EventLogsUi
        {
            ApplicationEventsLogsLevels = source.ApplicationEventsLogsLevels?.ToArray(),
            SystemEventsLogsLevels = source.SystemEventsLogsLevels?.ToArray(),
            IncludeSecurityEvents = source.IncludeSecurityEvents,
            Custom = source.Custom?.ToArray(),
            UseEventTableForSecurityEvents = source.UseEventTableForSecurityEvents
        };

    /// <summary>
    /// The rule is empty only when both parts have nothing selected; one selection in either part
    /// is enough to pass.
    /// </summary>
    private static bool IsDataCollectionRuleEmpty(DataCollectionRuleUi rule)
    {
        return EventsAreNotSelected(rule) && PerformanceCountersAreNotSelected(rule);
    }

    private static bool PerformanceCountersAreNotSelected(DataCollectionRuleUi rule)
    {
        if (rule.PerformanceCounters is null)
        {
            return true;
        }

        var hasCustomValues = HasCustomValues(rule.PerformanceCounters.Custom);

        // Only these six flags and non-blank custom entries count as a selection.
        return !rule.PerformanceCounters.IncludeDiskData
               && !rule.PerformanceCounters.IncludeMemoryData
               && !rule.PerformanceCounters.IncludeNetworkData
               && !rule.PerformanceCounters.IncludeCpuData
               && !rule.PerformanceCounters.IncludeSystemData
               && !rule.PerformanceCounters.IncludeProcessData
               && !hasCustomValues;
    }

    private static bool EventsAreNotSelected(DataCollectionRuleUi rule)
    {
        if (rule.EventLogs is null)
        {
            return true;
        }

        // Comparing with true makes a null level list count as not selected.
        var applicationEventsAreSelected = rule.EventLogs.ApplicationEventsLogsLevels?.Any() == true;
        var systemEventsAreSelected = rule.EventLogs.SystemEventsLogsLevels?.Any() == true;
        var hasCustomValues = HasCustomValues(rule.EventLogs.Custom);

        return !applicationEventsAreSelected
               && !systemEventsAreSelected
               && !rule.EventLogs.IncludeSecurityEvents
               && !hasCustomValues;
    }

    private static bool HasCustomValues(string[]? values)
    {
        // Returns false for a null array and for one whose entries are all null, empty or
        // whitespace.
        return values?.Any(value => string.IsNullOrWhiteSpace(value) == false) == true;
    }
}
