/*
 * Blazor component that edits an event-log settings model, either as free-form custom lines or as
 * chosen system and application log levels plus a security-events table choice. OnParametersSet
 * rebuilds the local editing state only when a new model instance arrives. PopulateModel then
 * writes that state back into the same instance and returns it. Custom mode and the standard
 * selections exclude each other: entering custom mode clears the level checkboxes and the model's
 * standard fields.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

public partial class EventLogsSection : ComponentBase
{
    [Parameter]
    public EventLogsUi EventLogs { get; set; } = default!;

    [Parameter]
    public bool Disabled { get; set; }

    private EventLogsUi? _lastEventLogs;
    private bool _customChecked;
    private string _customData = string.Empty;
    private SecurityEventTables _selectedTable;
    private LogLevelItem[] _systemLogLevels = [];
    private LogLevelItem[] _applicationLogLevels = [];

    protected override void OnParametersSet()
    {
        EventLogs ??= new();

        // Compares by reference so that re-renders passing the same instance keep in-progress
        // edits instead of resetting them from the model.
        if (!ReferenceEquals(_lastEventLogs, EventLogs))
        {
            _lastEventLogs = EventLogs;
            InitializeFromModel(EventLogs);
        }

        base.OnParametersSet();
    }

    /// <summary>
    /// Mutates and returns the parameter object itself. In custom mode it stores the parsed lines
    /// and clears standard fields; otherwise it empties Custom and stores the int values of the
    /// selected levels.
    /// </summary>
    public EventLogsUi PopulateModel()
    {
        if (EventLogs is null)
        {
            return new();
        }

        if (_customChecked)
        {
            EventLogs.Custom = ParseCustomLines(_customData);
            ClearStandardEvents();
        }
        else
        {
            EventLogs.Custom = [];
            EventLogs.ApplicationEventsLogsLevels =
                [ .. _applicationLogLevels.Where(item => item.Selected).Select(item => (int)item.LogLevel) ];
            EventLogs.SystemEventsLogsLevels =
                [ .. _systemLogLevels.Where(item => item.Selected).Select(item => (int)item.LogLevel) ];
            EventLogs.UseEventTableForSecurityEvents = _selectedTable == SecurityEventTables.Event;
        }

        return EventLogs;
    }

    private void InitializeFromModel(EventLogsUi model)
    {
        string[] custom = model.Custom?
            .Where(value => !string.IsNullOrWhiteSpace(value))
            .Select(value => value.Trim())
            .ToArray() ?? [];

        // Custom mode is inferred from data: any non-blank entry turns it on, e.g. ["", " A "]
        // becomes ["A"] with custom checked.
        _customChecked = custom.Length > 0;
        _customData = string.Join(Environment.NewLine, custom);
        _systemLogLevels = PopulateLogLevels(model.SystemEventsLogsLevels ?? []);
        _applicationLogLevels = PopulateLogLevels(model.ApplicationEventsLogsLevels ?? []);
        _selectedTable = model.UseEventTableForSecurityEvents ? SecurityEventTables.Event : SecurityEventTables.SecurityEvent;

        if (_customChecked)
        {
            ClearStandardEvents();
        }
    }

    private void OnCustomSelectionChanged(bool selected)
    {
        _customChecked = selected;

        if (selected)
        {
            ClearStandardEvents();
            return;
        }

        // Unchecking custom discards the typed text both locally and in the model.
        _customData = string.Empty;

        if (EventLogs is not null)
        {
            EventLogs.Custom = [];
        }
    }

    /// <summary>
    /// Resets both the checkbox items and the model's standard fields, so switching to custom
    /// leaves no stale levels behind.
    /// </summary>
    private void ClearStandardEvents()
    {
        foreach (var item in _systemLogLevels)
        {
            item.Selected = false;
        }

        foreach (var item in _applicationLogLevels)
        {
            item.Selected = false;
        }

        if (EventLogs is not null)
        {
            EventLogs.ApplicationEventsLogsLevels = [];
            EventLogs.SystemEventsLogsLevels = [];
            EventLogs.IncludeSecurityEvents = false;
            EventLogs.UseEventTableForSecurityEvents = false;
        }

        _selectedTable = SecurityEventTables.SecurityEvent;
    }

    /// <summary>
    /// Builds one item per enum value in enum order. Ints in data that match no enum value are
    /// ignored, and duplicates have no effect.
    /// </summary>
    private static LogLevelItem[] PopulateLogLevels(int[] data)
    {
        return Enum.GetValues<LogLevels>()
            .Select(
                logLevel => new LogLevelItem
                {
                    LogLevel = logLevel,
                    Selected = data.Contains((int)logLevel),
                }
            )
            .ToArray();
    }

    /// <summary>
    /// Accepts CRLF, CR and LF endings; entries are trimmed and blanks dropped, e.g. "a\r\n\r\n b "
    /// yields ["a", "b"].
    /// </summary>
    private static string[] ParseCustomLines(string value)
    {
        return string.IsNullOrWhiteSpace(value)
            ? []
            : value.Split(
                ["\r\n", "\r", "\n"],
                StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries
            );
    }
}
