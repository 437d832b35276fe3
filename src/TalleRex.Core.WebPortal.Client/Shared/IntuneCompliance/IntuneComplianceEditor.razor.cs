/*
 * Edits a compliance profile's settings in a component that loads the full settings catalog once,
 * shows only the entries for the profile's platform grouped by category, and holds the edited
 * values in separate text and toggle dictionaries keyed by setting Id. SetEditor fills those
 * dictionaries from Profile.Settings, user input changes them, and PrepareProfile writes them back
 * into Profile.Settings. Callers should use PrepareProfile or GetIntineComplianceExportInfo before
 * reading Profile, because edits are not written back to it until then. Changing the platform
 * resets every value to its default, and dropdown changes clear the settings that depend on the
 * changed one.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;

public partial class IntuneComplianceEditor
{
    [Parameter, EditorRequired]
    public IntuneComplianceProfileBaseUi Profile { get; set; } = null!;
    [Parameter]
    public bool EditorDisabled { get; set; }
    [Parameter]
    public bool PlatformSelectionDisabled { get; set; }
    [Parameter]
    public EventCallback PlatformChanged { get; set; }
    [Inject]
    private IIntuneController Controller { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    /// <summary>
    /// The whole catalog for every platform, sorted by Id; the write-back and dependency lookups
    /// search this array, not only the visible entries.
    /// </summary>
    private IntuneComplianceSettingUi[] _settingsList = [];
    /// <summary>
    /// The catalog entries for the current platform, grouped by category; rebuilt by
    /// ReloadSettings.
    /// </summary>
    private IGrouping<string, IntuneComplianceSettingUi>[] _groupedSettingsList = [];
    /// <summary>
    /// The working values being edited: toggle settings go in ToggleSettings and every other
    /// control type in TextSettings, each keyed by the setting Id as a string.
    /// </summary>
    private DeviceIntuneSettingsUi _profileSettings = new();
    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        try
        {
            var settingsList = await Controller.GetIntuneComplianceSettings();
            _settingsList = settingsList.OrderBy(s => s.Id)
                                        .ToArray();
            // Grouping runs before SetEditor so the visible list matches the profile's platform.
            ReloadSettings();
            SetEditor();
        }
        catch (Exception ex)
        {
            // On failure the error is shown as a toast and the arrays stay empty, so the editor
            // shows no settings; the loading flag is still cleared below.
            await ErrorHelper.ToastError(Js, ex);
        }

        _isLoading = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Writes each catalog entry's current editor value into Profile.Settings: matching entries are
    /// updated and new ones are appended, and a new empty profile is returned if Profile is null.
    /// </summary>
    public async Task<IntuneComplianceProfileBaseUi> PrepareProfile()
    {
        await Task.CompletedTask;
        foreach (var s in _settingsList)
        {
            SetTemplateSettings(s, s.ControlType ?? string.Empty);
        }

        return Profile ?? new IntuneComplianceProfileUi()
        {
            Name = string.Empty,
            Platform = (IntuneSettingsPlatformTypeUi)0,
            Settings = []
        };
    }

    /// <summary>
    /// Matches each profile setting to its catalog entry by Id; the export's SettingId holds the
    /// catalog entry's Name, and a setting with no catalog match becomes a blank export entry.
    /// </summary>
    public async Task<IntuneComplianceExport> GetIntineComplianceExportInfo()
    {
        IntuneComplianceProfileBaseUi profile = await PrepareProfile();
        IntuneComplianceExport export = new()
        {
            Platform = profile.Platform,
            Settings = profile.Settings?.Select(p =>
                {
                    var setting = _settingsList.FirstOrDefault(s => s.Id == p.SettingId);
                    return setting != null ?
                        new IntuneComplianceExportSetting()
                        {
                            SettingId = setting.Name,
                            Name = setting.DisplayName,
                            ProfileId = p.ProfileId,
                            Id = p.Id,
                            SettingValue = p.SettingValue
                        }
                        :
                        new IntuneComplianceExportSetting();
                })
                .ToArray() ?? []
        };
        return export;
    }

    /// <summary>
    /// Replaces only the profile's settings with the template's, keeping its name and platform,
    /// then rebuilds the grouped list and the editor values from them.
    /// </summary>
    public async Task LoadTemplate(IntuneComplianceProfileUi template)
    {
        await Task.CompletedTask;
        Profile ??= new IntuneComplianceProfileUi()
        {
            Name = string.Empty,
            Platform = (IntuneSettingsPlatformTypeUi)0,
            Settings = []
        };

        Profile.Settings = (template.Settings ?? []).ToArray();

        ReloadSettings();
        SetEditor();
        StateHasChanged();
    }

    /// <summary>
    /// Rebuilds the working values from scratch, so any unsaved edits are dropped.
    /// </summary>
    private void SetEditor()
    {
        _profileSettings = new DeviceIntuneSettingsUi()
        {
            TextSettings = [],
            ToggleSettings = []
        };

        Profile ??= new IntuneComplianceProfileUi()
        {
            Name = string.Empty,
            Platform = (IntuneSettingsPlatformTypeUi)0,
            Settings = []
        };

        foreach (var setting in _settingsList)
        {
            // A catalog entry with no matching profile setting starts from an empty string.
            string value = Profile.Settings?.FirstOrDefault(s => s.SettingId == setting.Id)?.SettingValue ?? string.Empty;
            if (setting.ControlType == "toggle")
            {
                // Only text that bool.TryParse accepts counts; for example "True" gives true,
                // while "yes" or an empty value gives false.
                if (!bool.TryParse(value, out var val))
                {
                    val = false;
                }

                _profileSettings.ToggleSettings!.Add(setting.Id.ToString(), val);
            }
            else
            {
                _profileSettings.TextSettings!.Add(setting.Id.ToString(), value);
            }

            // An empty select value falls back to the first option, so a dropdown never opens with
            // nothing selected when the catalog has options.
            if (setting.ControlType == "select" && string.IsNullOrEmpty(value))
            {
                _profileSettings.TextSettings![setting.Id.ToString()] = GetSelectDefaultValue(setting.AvailableValues);
            }
        }
    }

    /// <summary>
    /// Reads the setting's value from the text dictionary first and then from the toggle
    /// dictionary; toggles are stored through bool.ToString, so they become "True" or "False".
    /// </summary>
    private void SetTemplateSettings(IntuneComplianceSettingUi setting, string controlType)
    {
        string value = string.Empty;
        if (_profileSettings.TextSettings!.ContainsKey(setting.Id.ToString()))
        {
            value = _profileSettings.TextSettings[setting.Id.ToString()] ?? string.Empty;
        }
        else if (_profileSettings.ToggleSettings!.ContainsKey(setting.Id.ToString()))
        {
            value = _profileSettings.ToggleSettings![setting.Id.ToString()].ToString();
        }

        Profile ??= new IntuneComplianceProfileUi()
        {
            Name = string.Empty,
            Platform = (IntuneSettingsPlatformTypeUi)0,
            Settings = []
        };

        var profileSetting = Profile.Settings?.FirstOrDefault(s => s.SettingId == setting.Id);

        if (profileSetting != null)
        {
            profileSetting.SettingValue = value;
            return;
        }
 
        Profile.Settings = Profile.Settings?.Append(new()
        {
            SettingId = setting.Id,
            ProfileId = Profile.Id,
            SettingValue = value
        })
        .ToArray();
    }

    /// <summary>
    /// Splits the options on ';' and returns the second label when optional is set, or else the
    /// first; for example "Off;On" with optional true gives "On", while text with no ';' gives an
    /// empty string.
    /// </summary>
    protected static string GetSwitchDisplayName(string options, bool optional)
    {
        if (string.IsNullOrEmpty(options))
        {
            return string.Empty;
        }

        var labels = options.Split(";");
        if (labels.Length <= 1)
        {
            return string.Empty;
        }

        if (optional)
        {
            return labels[1];
        }

        return labels[0];
    }

    /// <summary>
    /// Expects the options as JSON with an Options list of Name/Value pairs; each pair becomes a
    /// dropdown item, with Value as the key and Name as the label.
    /// </summary>
    private IEnumerable<DropdownItem<string>> GetDropdownItems(string options)
    {
        if (string.IsNullOrEmpty(options))
        {
            return [];
        }

        // Malformed JSON makes JsonConvert throw; it does not return null.
        var controlConfiguration = JsonConvert.DeserializeObject<IntuneComplianceOption>(options);
        if (controlConfiguration == null ||
            !controlConfiguration.Options.Any())
        {
            return [];
        }

        return controlConfiguration.Options.Select(o => new DropdownItem<string>()
        {
            Key = o.Value,
            Label = o.Name
        });
    }

    /// <summary>
    /// Returns the Value of the first option in the same JSON shape as GetDropdownItems, or an
    /// empty string when there are no options.
    /// </summary>
    private string GetSelectDefaultValue(string options)
    {
        if (string.IsNullOrEmpty(options))
        {
            return string.Empty;
        }

        var controlConfiguration = JsonConvert.DeserializeObject<IntuneComplianceOption>(options);
        if (controlConfiguration == null ||
            !controlConfiguration.Options.Any())
        {
            return string.Empty;
        }

        return controlConfiguration.Options[0].Value!;
    }

    private void ReloadSettings()
    {
        // Filters by Profile.Platform and groups by Category.
        _groupedSettingsList = _settingsList?
                .Where(s => s.Platform == Profile.Platform)
                .GroupBy(s => s.Category)
                .ToArray() ?? [];
    }

    /// <summary>
    /// Unlike SetEditor, this ignores the existing profile values: toggles become false, selects
    /// take their first option and other types become empty, for every catalog entry on every
    /// platform.
    /// </summary>
    private async Task OnPlatformChanged(IntuneSettingsPlatformTypeUi? platform)
    {
        _profileSettings = new DeviceIntuneSettingsUi()
        {
            TextSettings = [],
            ToggleSettings = []
        };

        foreach (var setting in _settingsList)
        {
            if (setting.ControlType == "toggle")
            {
                _profileSettings.ToggleSettings!.Add(setting.Id.ToString(), false);
            }
            else if (setting.ControlType == "select")
            {
                _profileSettings.TextSettings!.Add(setting.Id.ToString(), GetSelectDefaultValue(setting.AvailableValues));
            }
            else
            {
                _profileSettings.TextSettings!.Add(setting.Id.ToString(), string.Empty);
            }
        }

        // A null selection becomes the enum's default value.
        Profile.Platform = platform.GetValueOrDefault();
        ReloadSettings();
        // The parent is notified after the regrouping, so it sees the new platform already
        // applied.
        await PlatformChanged.InvokeAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Does nothing when the text dictionary is null.
    /// </summary>
    private async Task OnDropdownValueChanged(string value, IntuneComplianceSettingUi setting)
    {
        await Task.CompletedTask;
        if (_profileSettings.TextSettings == null)
        {
            return;
        }

        // Finds the same-platform settings whose DependsOnSetting names this setting.
        var deps = _settingsList
                        .Where(s =>
                        s.DependsOnSetting == setting.Name &&
                        s.Platform == Profile?.Platform)
                        .ToArray();

        if (deps.Length != 0)
        {
            foreach (var d in deps)
            {
                // Clears each dependent's value so it cannot keep an answer chosen under the
                // previous value; IsSettingVsible then treats these settings as hidden.
                _profileSettings.TextSettings[d.Id.ToString()] = null!;
            }
        }

        _profileSettings.TextSettings[setting.Id.ToString()] = value;
        ReloadSettings();
        StateHasChanged();
    }

    /// <summary>
    /// A setting with no dependency is always shown. Otherwise it is shown only when its parent
    /// setting exists on the current platform and the parent's text value is one of the
    /// ';'-separated DependsOnValue entries; for example DependsOnValue "a;b" shows it for "b" and
    /// hides it for "c" or an empty value.
    /// </summary>
    private bool IsSettingVsible(IntuneComplianceSettingUi setting)
    {
        if (string.IsNullOrEmpty(setting.DependsOnSetting) ||
            string.IsNullOrEmpty(setting.DependsOnValue))
        {
            return true;
        }

        var dependentSetting = _settingsList
                                .FirstOrDefault(s =>
                                s.Name == setting.DependsOnSetting &&
                                s.Platform == Profile?.Platform);

        if (dependentSetting == null)
        {
            return false;
        }

        string val = string.Empty;
        // A missing key leaves val empty, and the next check then hides the setting.
        if (_profileSettings.TextSettings?.TryGetValue(dependentSetting.Id.ToString(), out val) == false)
        {
            return false;
        }

        if (string.IsNullOrEmpty(val))
        {
            return false;
        }

        if (setting.DependsOnValue.Split(';')
                                  .Contains(val))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Joins the control's value names with "; ", so Names "x" and "y" give "x; y".
    /// </summary>
    private string GetPlaceholder(IntuneComplianceSettingUi setting)
    {
        var multipleControl = GetMultipleControl(setting);
        return string.Join("; ", multipleControl.Names);
    }

    /// <summary>
    /// Turns AvailableValues into an IntuneMultipleControlValues object, giving an empty instance
    /// when the text is empty or deserializes to null.
    /// </summary>
    private IntuneMultipleControlValues GetMultipleControl(IntuneComplianceSettingUi setting)
    {
        if (string.IsNullOrEmpty(setting.AvailableValues))
        {
            return new IntuneMultipleControlValues();
        }

        return JsonConvert.DeserializeObject<IntuneMultipleControlValues>(setting.AvailableValues) ?? new IntuneMultipleControlValues();
    }
}
