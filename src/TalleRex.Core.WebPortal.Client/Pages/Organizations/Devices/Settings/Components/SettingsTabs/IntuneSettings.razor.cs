/*
 * Edits the Windows catalog settings held in Settings.IntuneSettings.Value, as a Blazor component
 * that builds its own render tree. OnInitializedAsync loads the catalog entries for the saved
 * values, then their dependents, then a tenant id for an organization item. Imports from a file,
 * from picked templates, from the baseline templates or from a device profile all pass through
 * ProcessImportedSettings, while picks from the settings dialog go through
 * SetIntuneSelectedSetting. Values are kept in two dictionaries keyed by SettingId: TextSettings
 * holds text and dropdown values, and ToggleSettings holds switches. The controls read these by
 * indexer, so each shown setting needs its key stored first. _intuneCatalogSettings lists the
 * shown settings, and _intuneSettingsByCategory is a grouped copy of it that must be rebuilt after
 * each change.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

/// <summary>
/// The static helpers RemoveButtonVisible and GetSwitchDisplayName come from IntuneSettingsBase and
/// are called while building the setting controls.
/// </summary>
public class IntuneSettings : IntuneSettingsBase
{
    /// <summary>
    /// An imported value must equal this text, ignoring case, to be replaced by the loaded tenant
    /// id in ProcessImportedSettings.
    /// </summary>
    private const string TenantIdPlaceholder = "[TenantId]";
    /// <summary>
    /// Dropdown labels longer than this many characters are cut to their first 100. Shorter, empty
    /// or null labels pass through, with null becoming an empty string.
    /// </summary>
    private const int DropdownMaxLength = 100;
    /// <summary>
    /// Reference to the file input, captured when the import panel renders. While it is null,
    /// IsProcessButtonDisabled reports the button as disabled.
    /// </summary>
    private InputFileExt? _filesUpload;
    /// <summary>
    /// Holds the raw bytes of the picked file. Each FileDataChanged event replaces them, and
    /// ProcessFile sends them to the server as they are.
    /// </summary>
    private byte[] _fileData = null!;
    /// <summary>
    /// A single busy flag shared by every import path. It drives IsLoading on the select, template,
    /// baseline and process buttons, so one running import marks them all busy.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Set at the start of OnInitializedAsync and cleared at its end, whether the loads succeed or
    /// fail.
    /// </summary>
    private bool _loadingSettings;
    /// <summary>
    /// Dialog references captured during rendering. The select buttons call OpenDialog on them
    /// through the null-forgiving operator.
    /// </summary>
    private IntuneSettingsSelector? _intuneSettingsSelector;
    private IntuneTemplatesSelector? _intuneTemplatesSelector;
    /// <summary>
    /// Captured only when the profile list renders, which needs a non-top-level policy with an
    /// OrgItemId.
    /// </summary>
    private IntuneDevicesProfiles? _existingProfiles;
    /// <summary>
    /// Stays null when there is no OrgItemId, when there are no saved values, or when an earlier
    /// load fails. In those cases the placeholder text is stored unchanged on import.
    /// </summary>
    private Guid? _tenantId;
    /// <summary>
    /// The settings currently shown in the editor. Imports, dialog picks, dependencies and removals
    /// change it. Some paths replace the whole list instead of editing it in place.
    /// </summary>
    private List<IntuneSettingUi> _intuneCatalogSettings = [];
    /// <summary>
    /// Catalog entries that other settings can pull in. The switch and dropdown handlers look
    /// dependents up here by SettingId, so a dependent that was never fetched cannot be added.
    /// </summary>
    private List<IntuneSettingUi> _dependentSettings = [];
    /// <summary>
    /// Settings grouped by Category, one collapsible panel per group. A null Category forms a group
    /// of its own.
    /// </summary>
    private IGrouping<string?, IntuneSettingUi>[] _intuneSettingsByCategory = [];

    /// <summary>
    /// Passed unchanged to the settings selector dialog.
    /// </summary>
    [Parameter] public int TemplateId { get; set; }
    /// <summary>
    /// Controls whether the profile list renders and whether a tenant id is loaded during
    /// initialization.
    /// </summary>
    [Parameter] public int? OrgItemId { get; set; }
    /// <summary>
    /// While this is null, only a spinner renders. Imports and edits write straight into the object
    /// this references.
    /// </summary>
    [Parameter] public WinAgentSettingsUi? Settings { get; set; }
    [Parameter] public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

    /// <summary>
    /// When true, the table with the Intune switch and its AllowUserControl column renders and the
    /// profile list is hidden. The import and export controls always show in this case.
    /// </summary>
    [Parameter]
    public bool IsTopLevelPolicy { get; set; }

    /// <summary>
    /// Used for error toasts and for the confirm prompt before clearing.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private CommonJS CommonJs { get; set; } = null!;
    /// <summary>
    /// Server calls for loading catalog settings, dependents, the import sources, and the export.
    /// </summary>
    [Inject] private IDevicesController Controller { get; set; } = null!;
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    /// <summary>
    /// The loads run in order: catalog entries for the saved values, dependents for their ids, then
    /// the tenant id. A failure at any step toasts the error and skips the steps after it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The spinner flag is cleared after the try and catch, so a failed load still shows
            // the empty editor.
            _loadingSettings = true;
            // When there are no saved values nothing is loaded, and the editor starts with an
            // empty list.
            if (Settings?.IntuneSettings?.Value != null)
            {
                var settings = await Controller.LoadTemplateIntuneCatalogSettings(Settings.IntuneSettings.Value,
                    IntuneSettingsPlatformTypeUi.Windows);
                // Copying into a new list lets the later Add calls grow the shown list without
                // touching the collection the server returned.
                _intuneCatalogSettings = new List<IntuneSettingUi>(settings);
                // The first grouping is built here, so saved settings show in their panels on the
                // first render after loading.
                _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
                // Dependent settings are requested only when the template already has catalog
                // settings. Empty ids are sent as empty strings.
                if (_intuneCatalogSettings.Any())
                {
                    settings = await Controller.LoadDependentIntuneCatalogSettings([.. _intuneCatalogSettings.Select(s => s.SettingId ?? string.Empty)]);
                    _dependentSettings = new List<IntuneSettingUi>(settings);
                }

                // The tenant id is loaded only for an organization item. It feeds the placeholder
                // replacement during imports.
                if (OrgItemId != null)
                {
                    _tenantId = await OrganizationSharedController.GetOrganizationO365TenantId(OrgItemId.Value);
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }

        _loadingSettings = false;
        // The base initialization runs last, after the spinner flag has been cleared.
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Sends the picked file's bytes for the Windows platform and merges the parsed items.
    /// _isLoading is cleared whether the call succeeds or fails.
    /// </summary>
    private async Task ProcessFile()
    {
        // The field is declared non-null but is null until a file is picked, so this guard is
        // needed.
        if (_fileData == null) return;
        try
        {
            _isLoading = true;
            var importedSettings = await Controller.LoadIntuneCatalogSettingsFromFile(_fileData, IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(importedSettings);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        
        _isLoading = false;
    }

    /// <summary>
    /// Merges one batch of imported items. For each valid item it replaces the placeholder, adds
    /// the catalog entry once and stores the value. It then fetches dependents for all the batch's
    /// ids in one call and rebuilds the grouping.
    /// </summary>
    private async Task ProcessImportedSettings(ImportedIntuneSettingsUi importedSettings)
    {
        // Without a value object there is nowhere to store imported values. The import is dropped
        // silently.
        if (Settings?.IntuneSettings.Value == null) return;
        // Both dictionaries are created here when missing, so the Add and indexer calls below
        // cannot hit null.
        Settings.IntuneSettings.Value.TextSettings ??= [];
        Settings.IntuneSettings.Value.ToggleSettings ??= [];
        // The distinct ids of this batch, in the order first seen, collected for the single
        // dependents request.
        List<string> settingsIds = [];

        // A null Items list is treated as empty. The grouping is still rebuilt and a render is
        // still requested.
        foreach (var setting in importedSettings.Items ?? [])
        {
            // Items without a Setting, or with an empty SettingId, are skipped entirely and leave
            // no trace in either dictionary.
            if (setting.Setting != null && !string.IsNullOrEmpty(setting.Setting.SettingId) && !string.IsNullOrEmpty(setting.Setting.SettingId))
            {
                // An imported value equal to the placeholder (compared case-insensitively) is
                // replaced with the organization's tenant id. This only happens when a tenant id
                // was loaded, which requires OrgItemId during initialization. Otherwise the
                // placeholder text is stored as is.
                if (_tenantId != null && !string.IsNullOrEmpty(setting.Value) 
                    && setting.Value.Equals(TenantIdPlaceholder, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Guid.ToString() gives the hyphenated 36-character form: 32 hex digits in
                    // five groups.
                    setting.Value = _tenantId.Value.ToString();
                }
                
                // A catalog entry is added only once per SettingId. The value below is still
                // applied, so a later import of the same id overwrites the earlier value.
                if (!_intuneCatalogSettings.Any(s => !string.IsNullOrEmpty(s.SettingId) && s.SettingId.Equals(setting.Setting.SettingId)))
                {
                    _intuneCatalogSettings.Add(setting.Setting);
                }

                // Toggle settings go into ToggleSettings through ProcessBoolValue. Everything else
                // goes into TextSettings, inserted the first time and overwritten afterwards. An
                // empty value is stored as an empty string.
                if (!string.IsNullOrEmpty(setting.Setting.UxBehavior)
                    && setting.Setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
                {
                    await ProcessBoolValue(setting.Setting, setting.Value ?? string.Empty);
                }
                else if (Settings.IntuneSettings.Value.TextSettings.All(s => s.Key != setting.Setting.SettingId))
                {
                    // Add cannot meet a duplicate key here, because the All check just found that
                    // no entry has this id.
                    Settings.IntuneSettings.Value.TextSettings.Add(setting.Setting.SettingId, setting.Value ?? string.Empty);
                }
                else
                {
                    Settings.IntuneSettings.Value.TextSettings[setting.Setting.SettingId] = setting.Value ?? string.Empty;
                }
                if (!settingsIds.Contains(setting.Setting.SettingId))
                {
                    settingsIds.Add(setting.Setting.SettingId);
                }
            }
        }

        if (settingsIds.Any())
        {
            // Dependent settings are fetched once for all distinct ids in this import, not once
            // per item.
            await SetDependentSettings([.. settingsIds]);
        }

        // The category grouping is a snapshot. It must be rebuilt after every change to
        // _intuneCatalogSettings, or the rendered panels go stale.
        _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
        StateHasChanged();
    }

    /// <summary>
    /// Turns an imported toggle value into a boolean. It matches the value against the setting's
    /// options when Options is set, uses bool.TryParse otherwise, and falls back to a suffix rule
    /// in both cases.
    /// </summary>
    private async Task ProcessBoolValue(IntuneSettingUi setting, string settingValue)
    {
        // Gives the async method something to await. The rest of the body runs synchronously.
        await Task.CompletedTask;

        // An empty value adds nothing, not even a false entry. A setting imported with no value
        // therefore has no ToggleSettings key.
        if (string.IsNullOrEmpty(setting.SettingId) || string.IsNullOrEmpty(settingValue) || Settings?.IntuneSettings.Value?.ToggleSettings == null)
        {
            return;
        }

        // If Options is set but deserializes to null or an empty array, neither the option match
        // nor the fallback runs, and the stored value stays false.
        bool boolValue = false;
        if (!string.IsNullOrEmpty(setting.Options))
        {
            // Options holds a JSON array of IntuneOptionUi. Malformed JSON throws here, and the
            // exception reaches the catch of whichever import started the merge.
            IntuneOptionUi[]? options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
            if (options != null && options.Any())
            {
                // The imported value is matched against the option ItemId with ordinal,
                // case-sensitive equality. The boolean is taken from that option's OptionValue,
                // not from the raw value.
                var foundOption = options.FirstOrDefault(d => !string.IsNullOrEmpty(d.ItemId) && d.ItemId.Equals(settingValue));
                // For example, a value that equals an option's ItemId whose OptionValue.Value is
                // "true" gives true, whatever the value's own text ends with.
                if (foundOption != null && !string.IsNullOrEmpty(foundOption.OptionValue?.Value) && bool.TryParse(foundOption.OptionValue.Value, out var boolVal))
                {
                    boolValue = boolVal;
                }
                else
                {
                    // Fallback when no option matches or its value isn't a boolean: any value not
                    // ending in '0' and not "false" counts as on. For example "item_1" gives true,
                    // "item_0" gives false and "False" gives false. The value is known to be
                    // non-empty here, so Last() cannot throw.
                    boolValue = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }
        else
        {
            // bool.TryParse ignores case and surrounding whitespace, so "True" and " false " both
            // parse directly without reaching the fallback.
            if (bool.TryParse(settingValue, out var boolVal))
            {
                boolValue = boolVal;
            }
            else
            {
                // The same fallback rule as the options branch, used when bool.TryParse rejects
                // the value. For example "enabled" gives true, "setting_0" gives false and "FALSE"
                // gives false.
                boolValue = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
            }
        }
        
        // Insert on first sight, overwrite afterwards, so importing the same toggle twice keeps
        // the last value.
        if (Settings.IntuneSettings.Value.ToggleSettings.All(s => s.Key != setting.SettingId))
        {
            Settings.IntuneSettings.Value.ToggleSettings.Add(setting.SettingId, boolValue);
        }
        else
        {
            Settings.IntuneSettings.Value.ToggleSettings[setting.SettingId] = boolValue;
        }
    }

    private bool IsProcessButtonDisabled()
    {
        // Processing stays disabled until the file input exists and has produced non-empty data.
        if (_filesUpload == null) return true;
        return _fileData == null || _fileData.Length == 0;
    }

    /// <summary>
    /// Stores the latest bytes from the file input. An empty array keeps the Process button
    /// disabled.
    /// </summary>
    private void OnFileDataChanged(byte[] data)
    {
        _fileData = data;
    }

    /// <summary>
    /// Serves as the Data callback of the top-level table. It returns an empty array when Settings
    /// is null.
    /// </summary>
    private async Task<ISetting[]> GetBoolSettings()
    {
        await Task.CompletedTask;
        if (Settings == null)
        {
            return [];
        }

        // The table shows a single row: the Intune settings switch itself.
        return [Settings.IntuneSettings];
    }

    /// <summary>
    /// Sends the picked templates' ids, in selection order, for the Windows platform. The result is
    /// merged exactly like a file import.
    /// </summary>
    private async Task OnIntuneTemplatesSelected(IntuneDeviceTemplateUi[] templates)
    {
        // An empty selection makes no server call.
        if (!templates.Any()) return;
        try
        {
            _isLoading = true;
            var importedSettings = await Controller.LoadIntuneCatalogSettingsFromTemplates(
                templates.Select(t => t.Id).ToArray(), IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(importedSettings);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }

        _isLoading = false;
    }

    /// <summary>
    /// Unlike the other import paths, this one does not set _isLoading, so the buttons show no busy
    /// state while the profile's items are merged.
    /// </summary>
    private async Task OnProfileImported(ImportedIntuneSettingsUi? importedSettings)
    {
        // An empty profile import returns early, so loading state and the grouping are left as
        // they are.
        if (importedSettings?.Items == null || !importedSettings.Items.Any())
        {
            return;
        }
        try
        {
            await ProcessImportedSettings(importedSettings);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
    }
    
    /// <summary>
    /// Adds the settings picked in the selector dialog. New ones get default values, and the
    /// grouping is rebuilt afterwards. Without a value object nothing is fetched or added.
    /// </summary>
    private async Task OnIntuneSettingsSelected(IntuneSettingUi[] selectedSettings)
    {
        await Task.CompletedTask;

        if (Settings?.IntuneSettings.Value == null) return;

        // An empty pick skips the dependents request, but the grouping is still rebuilt and a
        // render requested.
        if (selectedSettings.Any())
        {
            // Dependents are fetched before the settings are added, so that later switch and
            // dropdown changes can find them.
            await SetDependentSettings([.. selectedSettings.Select(s => s.SettingId ?? string.Empty)]);
        }
        
        foreach (var setting in selectedSettings)
        {
            SetIntuneSelectedSetting(setting);
        }
        
        _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
        StateHasChanged();
    }

    /// <summary>
    /// Fetches the dependents of the given ids and appends the ones not yet known. Exceptions from
    /// the request propagate to the caller.
    /// </summary>
    private async Task SetDependentSettings(string[] settingsIds)
    {
        // Only dependents whose SettingId is not already in _dependentSettings are appended. The
        // list grows across imports and is never pruned, not even by Clear.
        var dependentSettings = (await Controller.LoadDependentIntuneCatalogSettings(settingsIds))
            .Where(s => !_dependentSettings.Any(d => !string.IsNullOrEmpty(d.SettingId) && d.SettingId.Equals(s.SettingId)));
        _dependentSettings.AddRange(dependentSettings);
    }

    /// <summary>
    /// Puts a setting into the shown list if it is absent and seeds its starting value according to
    /// UxBehavior. Rebuilding the grouping is left to the caller.
    /// </summary>
    private void SetIntuneSelectedSetting(IntuneSettingUi setting)
    {
        if (Settings?.IntuneSettings.Value == null || string.IsNullOrEmpty(setting.SettingId)) return;
        // Settings already present keep their current values. Only newly seen settings get
        // defaults.
        if (_intuneCatalogSettings.All(s => s.SettingId != setting.SettingId))
        {
            _intuneCatalogSettings.Add(setting);
        }

        // A setting with no UxBehavior gets an empty text value. Unlike the import path, missing
        // dictionaries are not created here, so Add is skipped when TextSettings is null.
        if (string.IsNullOrEmpty(setting.UxBehavior))
        {
            if ((Settings.IntuneSettings.Value.TextSettings ?? [])
                .All(s => s.Key != setting.SettingId))
            {
                Settings.IntuneSettings.Value.TextSettings?.Add(setting.SettingId, string.Empty);
            }
            return;
        }
        
        if (setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
        {
            // New toggles default to false. Add is skipped when ToggleSettings is null, so the
            // setting shows in the catalog with no stored value.
            if ((Settings.IntuneSettings.Value.ToggleSettings ?? [])
                .All(s => s.Key != setting.SettingId))
            {
                Settings.IntuneSettings.Value.ToggleSettings?.Add(setting.SettingId, false);
            }
        }
        else
        {
            // A new text or dropdown setting defaults to the first option's ItemId. It defaults to
            // an empty string when there are no options.
            string firstOptionKey = string.Empty;
            if (!string.IsNullOrEmpty(setting.Options))
            {
                // Malformed Options JSON throws out of this method and reaches the caller.
                var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
                if (options != null && options.Any())
                {
                    // For example, options with ItemIds "a", "b" and "c" seed "a". A null first
                    // ItemId seeds an empty string.
                    firstOptionKey = options.First().ItemId ?? string.Empty;
                }
            }

            if ((Settings.IntuneSettings.Value.TextSettings ?? [])
                .All(s => s.Key != setting.SettingId))
            {
                Settings.IntuneSettings.Value.TextSettings?.Add(setting.SettingId, firstOptionKey);
            }
        }
    }

    /// <summary>
    /// Called by the switch and dropdown handlers when a required dependent no longer applies. It
    /// drops the setting from the shown list along with its stored value. The grouping is rebuilt
    /// by the caller.
    /// </summary>
    private void RemoveIntuneSelectedSetting(IntuneSettingUi setting)
    {
        if (Settings?.IntuneSettings.Value == null || string.IsNullOrEmpty(setting.SettingId)) return;
        
        if (_intuneCatalogSettings.Any(s => s.SettingId == setting.SettingId))
        {
            // A new list is assigned rather than removing in place, so the grouping snapshot built
            // from the old list stays valid until it is rebuilt.
            _intuneCatalogSettings = [.. _intuneCatalogSettings.Where(s => s.SettingId != setting.SettingId)];
        }

        // A key is removed from ToggleSettings or from TextSettings, not from both. The first
        // match wins.
        if (Settings.IntuneSettings.Value.ToggleSettings != null &&
            Settings.IntuneSettings.Value.ToggleSettings.Any(s => s.Key == setting.SettingId))
        {
            Settings.IntuneSettings.Value.ToggleSettings.Remove(setting.SettingId);
        } 
        else if (Settings.IntuneSettings.Value.TextSettings != null &&
                     Settings.IntuneSettings.Value.TextSettings.Any(s => s.Key == setting.SettingId))
        {
            Settings.IntuneSettings.Value.TextSettings.Remove(setting.SettingId);
        }
    }

    /// <summary>
    /// Builds dropdown entries from the Options JSON, with ItemId as the key and DisplayName as the
    /// label. For example, a 130-character DisplayName becomes its first 100 characters. The Select
    /// is deferred, so it runs each time the dropdown enumerates the items.
    /// </summary>
    private IEnumerable<DropdownItem<string>> GetDropdownItems(string options)
    {
        if (string.IsNullOrEmpty(options))
        {
            return [];
        }

        var intuneOptions = JsonConvert.DeserializeObject<IntuneOptionUi[]>(options);
        if (intuneOptions == null || !intuneOptions.Any())
        {
            return [];
        }

        return intuneOptions.Select(o => 
            new DropdownItem<string>()
            {
                Key = o.ItemId ?? string.Empty,
                Label = string.IsNullOrEmpty(o.DisplayName) || o.DisplayName.Length <= DropdownMaxLength
                    ? (o.DisplayName ?? string.Empty) 
                    : o.DisplayName[..DropdownMaxLength]
            });
    }

    /// <summary>
    /// Handles a Remove link. It rebuilds the list and grouping before checking Settings, so the
    /// setting disappears from view even without a value object. Dependents it pulled in stay
    /// listed.
    /// </summary>
    private void RemoveItem(IntuneSettingUi setting)
    {
        // Entries with an empty SettingId are dropped here as well as the target setting.
        _intuneCatalogSettings = [.. _intuneCatalogSettings.Where(s => !string.IsNullOrEmpty(s.SettingId) && !s.SettingId.Equals(setting.SettingId))];
        _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
        if (Settings?.IntuneSettings.Value == null || string.IsNullOrEmpty(setting.SettingId))
        {
            return;
        }

        // Unlike RemoveIntuneSelectedSetting, this removes the key from both dictionaries in case
        // it is present in each.
        if (Settings.IntuneSettings.Value.ToggleSettings != null &&
            Settings.IntuneSettings.Value.ToggleSettings.Any(s => s.Key == setting.SettingId))
        {
            Settings.IntuneSettings.Value.ToggleSettings.Remove(setting.SettingId);
        } 

        if (Settings.IntuneSettings.Value.TextSettings != null &&
                     Settings.IntuneSettings.Value.TextSettings.Any(s => s.Key == setting.SettingId))
        {
            Settings.IntuneSettings.Value.TextSettings.Remove(setting.SettingId);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// Returns the CSS class for a setting's label: danger for deleted, warning for deprecated, and
    /// none otherwise.
    /// </summary>
    private string GetItemClass(IntuneSettingUi setting)
    {
        return setting.Deleted
            ? "text-danger"
            : setting.MarkedAsDeprecated
                ? "text-warning"
                : string.Empty;
    }

    /// <summary>
    /// Requests the Windows baseline templates without any user selection and merges them like any
    /// other import.
    /// </summary>
    private async Task ImportBaselinePolicies()
    {
        try
        {
            _isLoading = true;
            var importedSettings = await Controller.LoadIntuneCatalogSettingsFromBaselineTemplates(
                IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(importedSettings);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        
        _isLoading = false;
    }

    /// <summary>
    /// Resets the text, toggle and select dictionaries and empties the shown list and grouping.
    /// IntuneProfileEnabled and IntuneAssignmentEnabled keep their values.
    /// </summary>
    private async Task OnClearClicked()
    {
        // The user is asked first. Cancelling leaves every dictionary and list untouched.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<IntuneSettings>(this, "Confirm.Clear")))
        {
            return;
        }

        if (Settings?.IntuneSettings.Value == null) return;
        // Fresh empty dictionaries replace the old ones rather than being cleared.
        // _dependentSettings is kept, so dependency lookups still work after clearing.
        Settings.IntuneSettings.Value.TextSettings = new Dictionary<string, string>();
        Settings.IntuneSettings.Value.ToggleSettings = new Dictionary<string, bool>();
        Settings.IntuneSettings.Value.SelectSettings = new Dictionary<string, int>();
        _intuneSettingsByCategory = [];
        _intuneCatalogSettings = [];
        StateHasChanged();
    }
    
    /// <summary>
    /// Drives the Export button's busy state. It is separate from _isLoading, so an export and an
    /// import show busy on different buttons.
    /// </summary>
    private bool _isExporting;
    /// <summary>
    /// Sends the current values to the server and offers the returned content for download as
    /// exported.json.
    /// </summary>
    private async Task OnExportClicked()
    {
        try
        {
            _isExporting = true;
            // Returning here skips the reset below, so _isExporting stays true until another
            // export finishes.
            if (Settings?.IntuneSettings.Value == null) return;
            var content = await Controller.ExportIntuneDevicesPolicyFromDeviceSettings(Settings.IntuneSettings.Value);
            // Nothing is saved when the export comes back empty.
            if (content.Any())
            {
                await CommonJs.SaveAs($"exported.json", content);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }

        _isExporting = false;
    }

    /// <summary>
    /// Stores the new switch state, then follows the setting's option dependencies. Writing through
    /// the indexer creates the key if it was missing instead of throwing. No render is requested
    /// here, because the event callback re-renders the component after the handler completes.
    /// </summary>
    private async Task OnSwitchValueChanged(bool value, IntuneSettingUi setting)
    {
        await Task.CompletedTask;
        // The write is skipped without any message when the toggle dictionary is missing.
        if (Settings?.IntuneSettings.Value == null || string.IsNullOrEmpty(setting.SettingId) || Settings.IntuneSettings.Value.ToggleSettings == null) return;
        Settings.IntuneSettings.Value.ToggleSettings[setting.SettingId] = value;
        
        // on change set related settings
        if (setting.Dependencies == null) return;
        // Only option-level dependencies that name a dependent setting are followed. Each one that
        // is required and known in _dependentSettings is added when the switch turns on and
        // removed when it turns off.
        var dependentSettings = setting.Dependencies.Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy)).ToArray();
        if (!dependentSettings.Any()) return;
        
        foreach (var dependency in dependentSettings)
        {
            // Dependencies not marked Required are ignored and never add or remove anything.
            if (dependency.Required)
            {
                // A dependent that was never fetched into _dependentSettings is skipped without a
                // message.
                var dependencySetting = _dependentSettings
                    .FirstOrDefault(d => d.SettingId == dependency.DependedOnBy);
                if (dependencySetting != null)
                {
                    if (value)
                    {
                        SetIntuneSelectedSetting(dependencySetting);
                    }
                    else
                    {
                        RemoveIntuneSelectedSetting(dependencySetting);
                    }
                }
            }
        }
        
        _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
    }

    /// <summary>
    /// Stores the chosen option's ItemId, then decides for each required dependent whether to keep
    /// it. For example, with options A and B and a dependent whose DependentOn is B, picking B adds
    /// the dependent and picking A removes it.
    /// </summary>
    private async Task OnDropdownValueChanged(string value, IntuneSettingUi setting)
    {
        await Task.CompletedTask;
        // A dropdown value is stored as text under the setting id. The same dictionary holds
        // free-text values.
        if (Settings?.IntuneSettings.Value == null || string.IsNullOrEmpty(setting.SettingId) || Settings.IntuneSettings.Value.TextSettings == null) return;
        Settings.IntuneSettings.Value.TextSettings[setting.SettingId] = value;
        
        // on change set related settings
        if (setting.Dependencies == null) return;
        var dependentSettings = setting.Dependencies.Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy)).ToArray();
        if (!dependentSettings.Any()) return;

        foreach (var dependency in dependentSettings)
        {
            if (dependency.Required)
            {
                // The dependent must itself carry Dependencies, and this setting must have
                // Options, before anything is added or removed.
                var dependencySetting = _dependentSettings
                    .FirstOrDefault(d => d.SettingId == dependency.DependedOnBy);
                // A dependent setting is kept only while the chosen option is one it depends on.
                // Picking any other option removes it, along with its stored value.
                if (dependencySetting?.Dependencies != null && !string.IsNullOrEmpty(setting.Options))
                {
                    var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
                    if (options != null)
                    {
                        // The option must equal the newly selected value, and the dependent
                        // setting must list that option's ItemId in DependentOn.
                        var foundOption = options.FirstOrDefault(d => dependencySetting.Dependencies != null && d.ItemId == value &&
                            dependencySetting.Dependencies.Any(s => 
                                !string.IsNullOrEmpty(s.DependentOn) && s.DependentOn == d.ItemId));
                        if (foundOption != null)
                        {
                            SetIntuneSelectedSetting(dependencySetting);
                        }
                        else
                        {
                            RemoveIntuneSelectedSetting(dependencySetting);
                        }
                    }
                }
            }
        }
        
        _intuneSettingsByCategory = [.. _intuneCatalogSettings.GroupBy(s => s.Category)];
        StateHasChanged();
    }

    /// <summary>
    /// Renders from top to bottom: the top-level table or the profile list, then the actions, file
    /// panel and dialogs when editing is allowed, then the two Intune switches and one panel per
    /// category. The integer arguments are sequence numbers that Blazor's diffing uses to match
    /// output across renders, so each stays tied to its call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing else renders until Settings is supplied.
        if (Settings == null)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }

        if (IsTopLevelPolicy)
        {
            __builder.OpenComponent<SimpleTable<ISetting>>(1);
            __builder.AddComponentParameter(2, "ShowPager", false);
            __builder.AddComponentParameter(3, "ShowInPanel", false);
            __builder.AddComponentParameter(4, "ShowPageSize", false);
            __builder.AddComponentParameter(5, "ShowColumnVisibility", false);
            __builder.AddComponentParameter(6, "Data", new Func<Task<ISetting[]>>(GetBoolSettings));
            __builder.AddAttribute(7, "Columns", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<SimpleColumn<ISetting>>(8);
                // The first column shows the localized text for the row's Key.
                __builder2.AddComponentParameter(9, "For", (Expression<Func<ISetting, object>>)(x => x.Key));
                __builder2.AddAttribute(10, "ChildContent", (RenderFragment<ISetting>)(context => __builder3 =>
                {
                    __builder3.AddContent(11, LocalizationHelper.Localize<IntuneSettings>(this, context.Key));
                }));
                __builder2.CloseComponent();

                __builder2.OpenComponent<SimpleColumn<ISetting>>(12);
                __builder2.AddComponentParameter(13, "Title", LocalizationHelper.Localize<IntuneSettings>(this, "Enabled"));
                __builder2.AddAttribute(14, "ChildContent", (RenderFragment<ISetting>)(context => __builder3 =>
                {
                    // Only bool settings get a switch. Rows of other types leave this cell empty.
                    if (context is Setting<bool> setting)
                    {
                        __builder3.OpenComponent<CheckBox>(15);
                        __builder3.AddComponentParameter(16, "IsSwitch", true);
                        // This expression reduces to !setting.ParentAllowUserControl only when
                        // IsTopLevelPolicy is false. This table renders only when IsTopLevelPolicy
                        // is true, so the switch is always enabled here.
                        __builder3.AddComponentParameter(17, "Disabled", !IsTopLevelPolicy && (IsTopLevelPolicy || !setting.ParentAllowUserControl));
                        __builder3.AddComponentParameter(18, "Checked", setting.Value);
                        __builder3.AddComponentParameter(19, "CheckedChanged",
                            EventCallback.Factory.Create<bool>(this, (bool __value) => { setting.Value = __value; }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();

                __builder2.OpenComponent<SimpleColumn<ISetting>>(20);
                __builder2.AddComponentParameter(21, "For", (Expression<Func<ISetting, object>>)(x => x.AllowUserControl));
                // Visible is always true here, because this table renders only for a top-level
                // policy.
                __builder2.AddComponentParameter(22, "Visible", IsTopLevelPolicy);
                __builder2.AddAttribute(23, "ChildContent", (RenderFragment<ISetting>)(context => __builder3 =>
                {
                    // The AllowUserControl switch appears only for rows marked inheritable.
                    if (context.IsInheritable)
                    {
                        __builder3.OpenComponent<CheckBox>(24);
                        __builder3.AddComponentParameter(25, "IsSwitch", true);
                        __builder3.AddComponentParameter(26, "Checked", context.AllowUserControl);
                        __builder3.AddComponentParameter(27, "CheckedChanged",
                            EventCallback.Factory.Create<bool>(this, (bool __value) => { context.AllowUserControl = __value; }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        if (!IsTopLevelPolicy)
        {
            // The profile list needs an organization item to load profiles for, so it is skipped
            // without one.
            if (OrgItemId != null)
            {
                __builder.OpenComponent<IntuneDevicesProfiles>(30);
                __builder.AddComponentParameter(31, "Platform", IntuneSettingsPlatformTypeUi.Windows);
                __builder.AddComponentParameter(32, "ImportClicked", EventCallback.Factory.Create<ImportedIntuneSettingsUi>(this, OnProfileImported));
                __builder.AddComponentParameter(33, "OrgItemId", OrgItemId.Value);
                __builder.AddComponentReferenceCapture(34, value => _existingProfiles = (IntuneDevicesProfiles)value);
                __builder.CloseComponent();
            }
        }

        // Import, select, clear and export controls appear for a top-level policy, or when the
        // parent allows user control of the Intune settings.
        if (IsTopLevelPolicy || Settings.IntuneSettings.ParentAllowUserControl)
        {
            __builder.OpenComponent<Button>(35);
            __builder.AddComponentParameter(36, "Class", "mb-3");
            __builder.AddComponentParameter(37, "Style", ButtonStyle.Primary);
            // The selector dialogs are captured further down in this same branch, so their
            // references exist after the first render, which the null-forgiving operator relies
            // on.
            __builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, () => _intuneSettingsSelector!.OpenDialog()));
            __builder.AddComponentParameter(39, "IsLoading", _isLoading);
            __builder.AddAttribute(40, "ChildContent", (RenderFragment)(__builder2 =>
                __builder2.AddContent(41, LocalizationHelper.Localize<IntuneSettings>(this, "Button.SelectSettings"))));
            __builder.CloseComponent();

            __builder.OpenComponent<Button>(42);
            __builder.AddComponentParameter(43, "Class", "mb-3");
            __builder.AddComponentParameter(44, "Style", ButtonStyle.Primary);
            __builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, () => _intuneTemplatesSelector!.OpenDialog()));
            __builder.AddComponentParameter(46, "IsLoading", _isLoading);
            __builder.AddAttribute(47, "ChildContent", (RenderFragment)(__builder2 =>
                __builder2.AddContent(48, LocalizationHelper.Localize<IntuneSettings>(this, "Button.SelectTemplates"))));
            __builder.CloseComponent();

            __builder.OpenComponent<Button>(49);
            __builder.AddComponentParameter(50, "Class", "mb-3");
            __builder.AddComponentParameter(51, "Style", ButtonStyle.Primary);
            __builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, ImportBaselinePolicies));
            __builder.AddComponentParameter(53, "IsLoading", _isLoading);
            __builder.AddAttribute(54, "ChildContent", (RenderFragment)(__builder2 =>
                __builder2.AddContent(55, LocalizationHelper.Localize<IntuneSettings>(this, "Button.ImportBaselinePolicies"))));
            __builder.CloseComponent();

            __builder.OpenComponent<Button>(56);
            __builder.AddComponentParameter(57, "Class", "mb-3");
            __builder.AddComponentParameter(58, "Style", ButtonStyle.Primary);
            // Clear has no IsLoading parameter, so it stays clickable while an import runs.
            __builder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, OnClearClicked));
            __builder.AddAttribute(60, "ChildContent", (RenderFragment)(__builder2 =>
                __builder2.AddContent(61, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Clear"))));
            __builder.CloseComponent();

            __builder.OpenComponent<Button>(62);
            __builder.AddComponentParameter(63, "Class", "mb-3");
            __builder.AddComponentParameter(64, "Style", ButtonStyle.Primary);
            __builder.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, OnExportClicked));
            // Shows busy only during an export, not during imports.
            __builder.AddComponentParameter(66, "IsLoading", _isExporting);
            __builder.AddAttribute(67, "ChildContent", (RenderFragment)(__builder2 =>
                __builder2.AddContent(68, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Export"))));
            __builder.CloseComponent();

            __builder.OpenComponent<CollapsedPanel>(69);
            __builder.AddComponentParameter(70, "ThinLayout", true);
            __builder.AddComponentParameter(71, "BodyClass", "w-card-body ml-auto mr-auto");
            __builder.AddComponentParameter(72, "Class", "mb-4");
            __builder.AddAttribute(73, "Header", (RenderFragment)(__builder2 =>
                __builder2.AddContent(74, LocalizationHelper.Localize<IntuneSettings>(this, "File.Import"))));
            __builder.AddAttribute(75, "Body", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(76, "div");
                __builder2.AddAttribute(77, "class", "display-grid");
                __builder2.OpenComponent<InputFileExt>(78);
                __builder2.AddComponentParameter(79, "Accept", ".json");
                // Each new pick replaces _fileData and leads to a re-render that re-evaluates the
                // Process button.
                __builder2.AddComponentParameter(80, "FileDataChanged", EventCallback.Factory.Create<byte[]>(this, OnFileDataChanged));
                __builder2.AddComponentReferenceCapture(81, value => _filesUpload = (InputFileExt)value);
                __builder2.CloseComponent();
                __builder2.OpenComponent<Button>(82);
                // Evaluated at render time. The button becomes enabled on the render that follows
                // FileDataChanged.
                __builder2.AddComponentParameter(83, "Disabled", IsProcessButtonDisabled());
                __builder2.AddComponentParameter(84, "Style", ButtonStyle.Primary);
                __builder2.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create(this, ProcessFile));
                __builder2.AddComponentParameter(86, "IsLoading", _isLoading);
                __builder2.AddAttribute(87, "ChildContent", (RenderFragment)(__builder3 =>
                    __builder3.AddContent(88, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Process"))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<IntuneSettingsSelector>(89);
            __builder.AddComponentParameter(90, "Platform", IntuneSettingsPlatformTypeUi.Windows);
            __builder.AddComponentParameter(91, "TemplateId", TemplateId);
            // Picked settings arrive in OnIntuneSettingsSelected, which seeds their defaults.
            __builder.AddComponentParameter(92, "AddSelectedClicked", EventCallback.Factory.Create<IntuneSettingUi[]>(this, OnIntuneSettingsSelected));
            __builder.AddComponentReferenceCapture(93, value => _intuneSettingsSelector = (IntuneSettingsSelector)value);
            __builder.CloseComponent();

            __builder.OpenComponent<IntuneTemplatesSelector>(94);
            __builder.AddComponentParameter(95, "Platform", IntuneSettingsPlatformTypeUi.Windows);
            // Picked templates arrive in OnIntuneTemplatesSelected, which imports their settings.
            __builder.AddComponentParameter(96, "AddSelectedClicked", EventCallback.Factory.Create<IntuneDeviceTemplateUi[]>(this, OnIntuneTemplatesSelected));
            __builder.AddComponentReferenceCapture(97, value => _intuneTemplatesSelector = (IntuneTemplatesSelector)value);
            __builder.CloseComponent();
        }

        // While initial loading runs, a spinner replaces the setting panels so controls don't
        // index dictionaries before the values exist.
        if (_loadingSettings)
        {
            __builder.OpenComponent<Spinner>(98);
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenComponent<FormGroup>(99);
            __builder.AddAttribute(100, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<CheckBoxFor<bool>>(101);
                __builder2.AddComponentParameter(102, "IsSwitch", true);
                // These two switches depend only on ParentAllowUserControl and not on
                // IsTopLevelPolicy, unlike the import and export buttons.
                __builder2.AddComponentParameter(103, "Disabled", !Settings.IntuneSettings.ParentAllowUserControl);
                __builder2.AddComponentParameter(104, "ValueExpression",
                    (Expression<Func<bool>>)(() => Settings.IntuneSettings.Value.IntuneProfileEnabled));
                __builder2.AddComponentParameter(105, "Checked", Settings.IntuneSettings.Value.IntuneProfileEnabled);
                __builder2.AddComponentParameter(106, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, (bool __value) => { Settings.IntuneSettings.Value.IntuneProfileEnabled = __value; }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();

            __builder.OpenComponent<FormGroup>(107);
            __builder.AddAttribute(108, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<CheckBoxFor<bool>>(109);
                __builder2.AddComponentParameter(110, "IsSwitch", true);
                __builder2.AddComponentParameter(111, "Disabled", !Settings.IntuneSettings.ParentAllowUserControl);
                __builder2.AddComponentParameter(112, "ValueExpression",
                    (Expression<Func<bool>>)(() => Settings.IntuneSettings.Value.IntuneAssignmentEnabled));
                __builder2.AddComponentParameter(113, "Checked", Settings.IntuneSettings.Value.IntuneAssignmentEnabled);
                __builder2.AddComponentParameter(114, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, (bool __value) => { Settings.IntuneSettings.Value.IntuneAssignmentEnabled = __value; }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();

            // Each category panel starts collapsed. Its header shows the counts, and its body
            // shows the grouped controls.
            foreach (var category in _intuneSettingsByCategory)
            {
                __builder.OpenComponent<CollapsedPanel>(115);
                __builder.AddComponentParameter(116, "ThinLayout", true);
                __builder.AddComponentParameter(117, "Collapsed", true);
                __builder.AddComponentParameter(118, "BodyClass", "w-card-body ml-auto mr-auto");
                __builder.AddAttribute(119, "Header", (RenderFragment)(__builder2 =>
                    __builder2.AddContent(120, GetHeader(category))));
                __builder.AddAttribute(121, "Body", (RenderFragment)(__builder2 =>
                {
                    // The grouping is copied into an array for GetSettingsControls, which groups
                    // it again by RootDefinitionId.
                    foreach (var fragment in GetSettingsControls([.. category]))
                    {
                        // Every fragment uses the same sequence number because they all come from
                        // one position in the loop.
                        __builder2.AddContent(122, fragment);
                    }
                }));
                __builder.CloseComponent();
            }
        }
    }

    private List<RenderFragment> GetSettingsControls(IntuneSettingUi[] settings)
    {
        // Settings that share a RootDefinitionId are rendered together. The root setting comes
        // first, then children whose dependency names the root as parent, then all the other
        // children.
        var groups = settings.GroupBy(s => s.RootDefinitionId).ToArray();
        List<RenderFragment> fragments = new List<RenderFragment>();
        // GroupBy keeps groups in the order their first member appears, so the order of settings
        // within the category sets the order of the groups.
        foreach (var group in groups)
        {
            if (group.Any())
            {
                if (group.Count() == 1)
                {
                    // A single-member group is rendered on its own without a wrapping FormGroup.
                    fragments.Add(GetSettingControl(group.First() ?? new IntuneSettingUi()));
                }
                else
                {
                    // A group whose root setting is not among the selected settings is rendered
                    // flat, one control per setting, with no shared FormGroup.
                    var groupedSetting = group.FirstOrDefault(s => s.SettingId == s.RootDefinitionId);
                    if (groupedSetting != null)
                    {
                        // For example, a group with root R, a child C1 whose dependency names R as
                        // parent and a child C2 without one renders R, C1, C2 inside one
                        // FormGroup.
                        List<RenderFragment> childFragments = [GetSettingControl(groupedSetting)];
                        // This filter and the next split the non-root members by whether a
                        // dependency names the root as parent. Between them, each non-root member
                        // is taken exactly once.
                        foreach (var child in group.Where(i => i.SettingId != i.RootDefinitionId && i.Dependencies != null
                                     && i.Dependencies.Any(d => !string.IsNullOrEmpty(d.ParentSettingId) && d.ParentSettingId == i.RootDefinitionId)))
                        {
                            childFragments.Add(GetSettingControl(child ?? new IntuneSettingUi()));
                        }
                        foreach (var child in group.Where(i => i.SettingId != i.RootDefinitionId &&
                                 (i.Dependencies == null || !i.Dependencies.Any() || !i.Dependencies.Any(d => !string.IsNullOrEmpty(d.ParentSettingId) &&
                                                                                d.ParentSettingId == i.RootDefinitionId))))
                        {
                            childFragments.Add(GetSettingControl(child ?? new IntuneSettingUi()));
                        }

                        // The child fragments are built now but render only when this wrapper
                        // runs.
                        fragments.Add(__builder2 =>
                        {
                            __builder2.OpenComponent<FormGroup>(0);
                            __builder2.AddAttribute(1, "ChildContent", (RenderFragment)(__builder3 =>
                            {
                                foreach (var fragment in childFragments)
                                {
                                    __builder3.AddContent(2, fragment);
                                }
                            }));
                            __builder2.CloseComponent();
                        });
                    }
                    else
                    {
                        foreach (var setting in group)
                        {
                            fragments.Add(GetSettingControl(setting ?? new IntuneSettingUi()));
                        }
                    }
                }
            }
        }
        return fragments;
    }

    /// <summary>
    /// Chooses the control from UxBehavior: a text box for none, a five-row text area for
    /// largeTextBox, a switch for toggle, and a dropdown for dropdown, or for default with options.
    /// Anything else gets a text box. Each control sits beside a Remove link.
    /// </summary>
    private RenderFragment GetSettingControl(IntuneSettingUi setting)
    {
        // Settings with no UxBehavior get a plain text box bound to their TextSettings entry,
        // which is created when the setting is picked or imported.
        if (string.IsNullOrEmpty(setting.UxBehavior))
        {
            return __builder2 =>
            {
                __builder2.OpenElement(0, "div");
                __builder2.AddAttribute(1, "class", "grid-with-remove");
                __builder2.OpenComponent<EditorWithLabel>(2);
                __builder2.AddComponentParameter(3, "Class", GetItemClass(setting));
                __builder2.AddComponentParameter(4, "Label", setting.DisplayName);
                __builder2.AddAttribute(5, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<TextInput<string>>(6);
                    __builder3.AddComponentParameter(7, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                    // Reading through the indexer throws KeyNotFoundException if TextSettings has
                    // no entry for this id.
                    __builder3.AddComponentParameter(8, "Value", Settings.IntuneSettings.Value.TextSettings![setting.SettingId!]);
                    // Writing through the indexer replaces the value under the same key, or adds
                    // it if missing.
                    __builder3.AddComponentParameter(9, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, (string __value) => { Settings.IntuneSettings.Value.TextSettings![setting.SettingId!] = __value; }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                // This Remove link has no Disabled parameter, unlike the other branches, so it
                // stays clickable even when the parent forbids user control.
                __builder2.OpenComponent<LinkButton>(10);
                __builder2.AddComponentParameter(11, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
                __builder2.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                __builder2.AddAttribute(13, "ChildContent", (RenderFragment)(__builder3 =>
                    __builder3.AddContent(14, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            };
        }

        // UxBehavior is compared case-sensitively from here on. The "toggle" check on import
        // ignores case, so "Toggle" is stored as a boolean but falls through to the text box at
        // the end of this method.
        if (setting.UxBehavior.Equals("largeTextBox"))
        {
            return __builder2 =>
            {
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "grid-with-remove");
                __builder2.OpenComponent<EditorWithLabel>(17);
                __builder2.AddComponentParameter(18, "Class", GetItemClass(setting));
                __builder2.AddComponentParameter(19, "Label", setting.DisplayName);
                __builder2.AddAttribute(20, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<TextAreaInput>(21);
                    __builder3.AddComponentParameter(22, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                    // A fixed five-row height for long text values.
                    __builder3.AddComponentParameter(23, "Rows", (int?)5);
                    __builder3.AddComponentParameter(24, "Value", Settings.IntuneSettings.Value.TextSettings![setting.SettingId!]);
                    __builder3.AddComponentParameter(25, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, (string __value) => { Settings.IntuneSettings.Value.TextSettings![setting.SettingId!] = __value; }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.OpenComponent<LinkButton>(26);
                __builder2.AddComponentParameter(27, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
                __builder2.AddComponentParameter(28, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                __builder2.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                __builder2.AddAttribute(30, "ChildContent", (RenderFragment)(__builder3 =>
                    __builder3.AddContent(31, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            };
        }

        // A toggle without options is a plain switch. A toggle with options uses the two option
        // texts as the labels of an optional/mandatory switch.
        if (setting.UxBehavior.Equals("toggle"))
        {
            if (string.IsNullOrEmpty(setting.Options))
            {
                return __builder2 =>
                {
                    __builder2.OpenElement(32, "div");
                    __builder2.AddAttribute(33, "class", "grid-with-remove");
                    __builder2.OpenComponent<FormGroup>(34);
                    __builder2.AddAttribute(35, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<CheckBox>(36);
                        __builder3.AddComponentParameter(37, "Class", GetItemClass(setting));
                        // The handler's Task is handed to the callback, so the callback awaits the
                        // dependency work before it re-renders.
                        __builder3.AddComponentParameter(38, "CheckedChanged",
                            EventCallback.Factory.Create<bool>(this, (bool value) => OnSwitchValueChanged(value, setting)));
                        __builder3.AddComponentParameter(39, "IsSwitch", true);
                        __builder3.AddComponentParameter(40, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                        // This reads ToggleSettings by id. The value must have been set by import,
                        // selection or a dependency, otherwise the indexer throws.
                        __builder3.AddComponentParameter(41, "Checked", Settings.IntuneSettings.Value.ToggleSettings![setting.SettingId!]);
                        __builder3.AddComponentParameter(42, "Label", setting.DisplayName);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.OpenComponent<LinkButton>(43);
                    __builder2.AddComponentParameter(44, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
                    __builder2.AddComponentParameter(45, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                    __builder2.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    __builder2.AddAttribute(47, "ChildContent", (RenderFragment)(__builder3 =>
                        __builder3.AddContent(48, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                };
            }

            return __builder2 =>
            {
                __builder2.OpenElement(49, "div");
                __builder2.AddAttribute(50, "class", "grid-with-remove");
                __builder2.OpenComponent<FormGroup>(51);
                __builder2.AddAttribute(52, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(53, "div");
                    __builder3.AddAttribute(54, "class", GetItemClass(setting));
                    __builder3.AddContent(55, setting.DisplayName);
                    __builder3.CloseElement();
                    __builder3.OpenComponent<OptionalMandatorySwitch>(56);
                    __builder3.AddComponentParameter(57, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                    __builder3.AddComponentParameter(58, "Value", Settings.IntuneSettings.Value.ToggleSettings![setting.SettingId!]);
                    __builder3.AddComponentParameter(59, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, (bool value) => OnSwitchValueChanged(value, setting)));
                    // GetSwitchDisplayName is called on the same Options JSON, with true for the
                    // optional label and false for the mandatory one.
                    __builder3.AddComponentParameter(60, "OptionalText", IntuneSettingsBase.GetSwitchDisplayName(setting.Options, true));
                    __builder3.AddComponentParameter(61, "MandatoryText", IntuneSettingsBase.GetSwitchDisplayName(setting.Options, false));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.OpenComponent<LinkButton>(62);
                __builder2.AddComponentParameter(63, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
                __builder2.AddComponentParameter(64, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                __builder2.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                __builder2.AddAttribute(66, "ChildContent", (RenderFragment)(__builder3 =>
                    __builder3.AddContent(67, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            };
        }

        // "default" behaves as a dropdown only when it has options. Without options it falls
        // through to the text box below.
        if (setting.UxBehavior.Equals("dropdown") || (setting.UxBehavior.Equals("default") && !string.IsNullOrEmpty(setting.Options)))
        {
            return __builder2 =>
            {
                __builder2.OpenElement(68, "div");
                __builder2.AddAttribute(69, "class", "grid-with-remove");
                __builder2.OpenComponent<EditorWithLabel>(70);
                __builder2.AddComponentParameter(71, "Class", GetItemClass(setting));
                __builder2.AddComponentParameter(72, "Label", setting.DisplayName);
                __builder2.AddAttribute(73, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<Dropdown<string>>(74);
                    __builder3.AddComponentParameter(75, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                    __builder3.AddComponentParameter(76, "Class", "d-block w-100");
                    __builder3.AddComponentParameter(77, "SelectedKeyChanged",
                        EventCallback.Factory.Create<string>(this, (string value) => OnDropdownValueChanged(value, setting)));
                    // The selected key is the stored ItemId, which SetIntuneSelectedSetting seeds
                    // with the first option's ItemId.
                    __builder3.AddComponentParameter(78, "SelectedKey", Settings.IntuneSettings.Value.TextSettings![setting.SettingId!]);
                    // For a dropdown with empty or null Options, GetDropdownItems returns no
                    // items, and the dropdown renders empty.
                    __builder3.AddComponentParameter(79, "Items", GetDropdownItems(setting.Options!));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.OpenComponent<LinkButton>(80);
                __builder2.AddComponentParameter(81, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
                __builder2.AddComponentParameter(82, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                __builder2.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                __builder2.AddAttribute(84, "ChildContent", (RenderFragment)(__builder3 =>
                    __builder3.AddContent(85, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            };
        }

        // Any other UxBehavior value lands here as a single-line text box bound to TextSettings.
        return __builder2 =>
        {
            __builder2.OpenElement(86, "div");
            __builder2.AddAttribute(87, "class", "grid-with-remove");
            __builder2.OpenComponent<EditorWithLabel>(88);
            __builder2.AddComponentParameter(89, "Class", GetItemClass(setting));
            __builder2.AddComponentParameter(90, "Label", setting.DisplayName);
            __builder2.AddAttribute(91, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<TextInput<string>>(92);
                __builder3.AddComponentParameter(93, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
                __builder3.AddComponentParameter(94, "Value", Settings.IntuneSettings.Value.TextSettings![setting.SettingId!]);
                __builder3.AddComponentParameter(95, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (string __value) => { Settings.IntuneSettings.Value.TextSettings![setting.SettingId!] = __value; }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.OpenComponent<LinkButton>(96);
            __builder2.AddComponentParameter(97, "Visible", IntuneSettingsBase.RemoveButtonVisible(setting, _intuneCatalogSettings));
            __builder2.AddComponentParameter(98, "Disabled", !Settings!.IntuneSettings.ParentAllowUserControl);
            __builder2.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
            __builder2.AddAttribute(100, "ChildContent", (RenderFragment)(__builder3 =>
                __builder3.AddContent(101, LocalizationHelper.Localize<IntuneSettings>(this, "Button.Remove"))));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        };
    }

    private RenderFragment GetHeader(IGrouping<string?, IntuneSettingUi> category)
    {
        // Deleted and deprecated settings are counted separately. For example 7 settings with 1
        // deleted and 2 deprecated gives "Name (7), Deleted (1), Deprecated (2)".
        int deletedCount = category.Count(c => c?.Deleted == true);
        int deprecatedCount = category.Count(c => c?.MarkedAsDeprecated == true);
        // A null Key renders as an empty name, so such a header reads like " (3)".
        string headerText = $"{category.Key} ({category.Count()})";
        if (deletedCount != 0)
        {
            headerText += $", {LocalizationHelper.Localize<IntuneSettings>(this, "Deleted")} ({deletedCount})";
        }
        if (deprecatedCount != 0)
        {
            headerText += $", {LocalizationHelper.Localize<IntuneSettings>(this, "Deprecated")} ({deprecatedCount})";
        }

        // The class is computed once, when the header fragment is built.
        string headerClass = GetHeaderClass(category);
        return __builder2 =>
        {
            __builder2.OpenElement(0, "div");
            __builder2.AddAttribute(1, "class", headerClass);
            __builder2.AddContent(2, headerText);
            __builder2.CloseElement();
        };
    }

    /// <summary>
    /// A null category returns an empty class.
    /// </summary>
    private string GetHeaderClass(IGrouping<string?, IntuneSettingUi>? category)
    {
        // Deleted takes precedence over deprecated, matching GetItemClass, so a category with both
        // is shown as a danger.
        if (category != null && category.Any(c => c?.Deleted == true))
        {
            return "text-danger";
        }
        return category != null && category.Any(c => c?.MarkedAsDeprecated == true) ? "text-warning" : string.Empty;
    }
}
