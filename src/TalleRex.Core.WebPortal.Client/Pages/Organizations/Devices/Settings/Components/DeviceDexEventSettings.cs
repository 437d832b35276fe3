/*
 * Blazor component that edits the rule list of the bound settings object in place. A form gathers
 * category, channel, comma-separated provider names, severity, an optional minimum level and one
 * or more event IDs. Adding a rule checks these inputs and appends to Settings.Rules. Deleting a
 * rule, or replacing all rules with controller-supplied defaults after a browser confirmation,
 * changes that same list. Each change then reloads the table, which reads rules back through
 * GetRules.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public partial class DeviceDexEventSettings : ComponentBase
{
    /// <summary>
    /// Form input state; ClearForm restores these starting values after each added rule.
    /// </summary>
    private string? _category;
    private string _channel = "Application";
    private string? _providerNames;
    private DeviceDexEventSeverityUi? _severity = DeviceDexEventSeverityUi.Audit;
    /// <summary>
    /// Starts with a single 0 so the form shows one empty ID row; zeros are dropped when a rule is
    /// added.
    /// </summary>
    private List<int> _newEventIds = [0];
    private DeviceDexEventLevelUi? _minLevel;
    /// <summary>
    /// Reloads go through a null check because this reference may not be set yet.
    /// </summary>
    private SimpleTable<DeviceDexEventRuleUi>? _table;

    /// <summary>
    /// JS interop для подтверждения сброса правил к значениям по умолчанию.
    /// </summary>
    [Inject] public IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Контроллер устройств (используется для загрузки дефолтных правил мониторинга).
    /// </summary>
    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Parameter] public DeviceDexEventSettingsUi? Settings { get; set; }

    [Parameter] public EventCallback<DeviceDexEventSettingsUi?> SettingsChanged { get; set; }

    /// <summary>
    /// Запретить редактирование правил.
    /// </summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Returns an array copy of the rules, or an empty array when Settings or its Rules list is
    /// null.
    /// </summary>
    private Task<DeviceDexEventRuleUi[]> GetRules()
    {
        return Task.FromResult(Settings?.Rules?.ToArray() ?? []);
    }

    private async Task AddRule()
    {
        // Missing input makes the method return silently, leaving the form as typed.
        if (Settings == null
            || string.IsNullOrWhiteSpace(_category)
            || string.IsNullOrWhiteSpace(_channel)
            || _severity == null)
        {
            return;
        }

        // Non-positive IDs are discarded, e.g. [0, 4624, -1] becomes [4624]; with none left no
        // rule is added.
        List<int> eventIds = _newEventIds.Where(id => id > 0).ToList();
        if (eventIds.Count == 0)
        {
            return;
        }

        Settings.Rules.Add(new DeviceDexEventRuleUi
        {
            Category = _category,
            Channel = _channel,
            EventIds = eventIds,
            ProviderNames = string.IsNullOrWhiteSpace(_providerNames)
                ? []
                : _providerNames.Split(',')
                    .Select(p => p.Trim())
                    .Where(p => p.Length > 0)
                    .ToList(),
            Severity = _severity.Value,
            MinLevel = _minLevel
        });

        ClearForm();
        await (_table?.Reload(true) ?? Task.CompletedTask);
    }

    private async Task DeleteRule(DeviceDexEventRuleUi rule)
    {
        // Does nothing when Settings is null; otherwise removes the first matching rule by the
        // list's equality.
        Settings?.Rules.Remove(rule);
        await (_table?.Reload(true) ?? Task.CompletedTask);
    }

    private void AddEventId()
    {
        _newEventIds.Add(0);
    }

    private void RemoveEventId(int index)
    {
        // Keeps at least one ID row; an index outside the list makes RemoveAt throw.
        if (_newEventIds.Count > 1)
        {
            _newEventIds.RemoveAt(index);
        }
    }

    private async Task ResetToDefaults()
    {
        if (Settings == null)
        {
            return;
        }

        bool confirmed = await Js.Confirm(
            LocalizationHelper.Localize<DeviceDexEventSettings>(this, "ResetToDefaultsConfirm"));
        // Cancelling leaves the existing rules untouched.
        if (!confirmed)
        {
            return;
        }

        DeviceDexEventSettingsUi defaults = await DevicesController.GetDexEventSettingsDefaults();
        // Clears and refills the existing list instead of assigning a new one, so the Settings
        // object keeps the same Rules instance.
        Settings.Rules.Clear();
        foreach (DeviceDexEventRuleUi rule in defaults.Rules)
        {
            Settings.Rules.Add(rule);
        }

        await (_table?.Reload(true) ?? Task.CompletedTask);
    }

    private void ClearForm()
    {
        _category = null;
        _channel = "Application";
        _providerNames = null;
        _newEventIds = [0];
        _severity = DeviceDexEventSeverityUi.Audit;
        _minLevel = null;
    }
}
