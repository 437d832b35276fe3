/*
 * Routed Blazor page that creates or edits an Intune device template. It loads the template or
 * starts an empty one, turns its stored settings into value dictionaries keyed by setting id, and
 * lets the user add settings from a selector dialog, other templates or an uploaded JSON file.
 * Added settings pull in their dependent settings, and switch or dropdown changes add or remove
 * required dependents. The catalog is rendered grouped by category and root definition. On save
 * the dictionaries are flattened back into the template's settings, checked through the controller
 * and stored; every shown setting needs a dictionary entry because the controls index the
 * dictionaries directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.IntuneDeviceTemplates
{
    /// <summary>
    /// Access needs both an authenticated user and the AccessToPolicies policy. The route has no
    /// path segments, so the template id and the platform arrive as query string values.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/settings/intune-device-templates/edit")]
    public class Edit : IntuneSettingsBase
    {
        #region Parameters

        /// <summary>
        /// Template to edit, read from the id query value. A value not above 0 makes
        /// OnInitializedAsync build a new empty template instead of loading one, and the same test
        /// chooses the Add or Edit messages when saving.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int TemplateId { get; set; }
        /// <summary>
        /// Platform for a new template, read from the context query value and cast straight to
        /// IntuneSettingsPlatformTypeUi. It is ignored when an existing template is loaded, because
        /// the loaded template carries its own platform.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "context")]
        public int PlatformId { get; set; }

        /// <summary>
        /// Supplied by an ancestor component; HandleSubmit runs the save through it together with
        /// the localized start and success messages.
        /// </summary>
        [CascadingParameter] public BackgroundActions BackgroundActions { get; set; }

        #endregion

        #region Services

        [Inject] private IJSRuntime Js { get; set; }

        /// <summary>
        /// Every server round trip on this page goes through this controller: loading and saving
        /// the template, resolving catalog settings and dependents, validation and export.
        /// </summary>
        [Inject] private IDevicesController Controller { get; set; }

        [Inject] private CommonJS CommonJs { get; set; }

        [Inject] protected NavigationManager NavigationManager { get; set; }

        #endregion

        #region Parameters
        
        /// <summary>
        /// Current values being edited, keyed by SettingId. TextSettings holds text, number and
        /// option ItemId values, and ToggleSettings holds switch states. The rendered controls read
        /// these with the indexer, so a setting shown without an entry here would throw
        /// KeyNotFoundException during render.
        /// </summary>
        private DeviceIntuneSettingsUi _deviceIntuneSettings;

        // intune device template model
        private IntuneDeviceTemplateUi _template;

        /// <summary>
        /// Settings currently on the template and shown on the page. Several methods replace this
        /// list with a new instance rather than changing it in place, so nothing should hold on to
        /// an old reference. After any change the grouping must be rebuilt, through RefreshSettings
        /// or an equivalent regroup, before the page shows it.
        /// </summary>
        private List<IntuneSettingUi> _intuneCatalogSettings = new();

        // dependent settings of the selected settings
        private List<IntuneSettingUi> _dependentSettings = new();

        // settings grouped by category
        private IGrouping<string, IntuneSettingUi>[] _intuneSettingsByCategory = Array.Empty<IGrouping<string, IntuneSettingUi>>();
        
        // component reference to the settings selector
        private IntuneSettingsSelector _intuneSettingsSelector;

        // component reference to the templates selector
        private IntuneTemplatesSelector _intuneTemplatesSelector;

        /// <summary>
        /// Shows the page spinner and puts the import buttons into their loading state while
        /// templates or a file are being imported.
        /// </summary>
        private bool _isLoading;

        // file content for srting settings catalog from json file 
        private byte[] _fileData;

        // file upload component reference
        private InputFileExt _filesUpload;

        /// <summary>
        /// True only while OnInitializedAsync runs; the render then shows a spinner in place of the
        /// category panels.
        /// </summary>
        private bool _loadingSettings;

        /// <summary>
        /// Marks a save in progress. Together with the panel's IsSaveAndExitSubmit it decides which
        /// of the two save buttons shows as loading.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Captured during render. HandleSubmit reads IsSaveAndExitSubmit from it to decide whether
        /// to leave the page after saving.
        /// </summary>
        private SubmitButtonsPanel _buttonsPanel;

        /// <summary>
        /// Captured form reference that HandleSubmit uses to run form validation before anything is
        /// saved. While it is null the submit handler does nothing.
        /// </summary>
        private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _editForm;

        // max length of the dropdown item label for consideration
        private const int DropdownMaxLength = 100;

        /// <summary>
        /// Set for the duration of OnExportClicked and drives the Export button's loading state.
        /// </summary>
        private bool _isExporting;

        #endregion

        #region Overrides

        /// <summary>
        /// Runs the base initialization, then builds the editing state in a fixed order: the
        /// template, empty dictionaries, dictionary entries from the stored settings, the resolved
        /// catalog list from the controller, the dependents, and finally the category grouping. Any
        /// exception is shown as a toast, and the page keeps whatever state was built before the
        /// failure.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                // Set before the first await, so a render that happens while this method is
                // suspended shows the settings spinner.
                _loadingSettings = true;

                // Example: ?id=12 loads template 12, while ?context=2 with no id gives a new
                // template with an empty name, platform (IntuneSettingsPlatformTypeUi)2 and no
                // settings.
                _template = TemplateId > 0
                    ? await Controller.GetIntuneDeviceTemplate(TemplateId)
                    : new IntuneDeviceTemplateUi
                    {
                        Name = string.Empty,
                        Platform = (IntuneSettingsPlatformTypeUi)PlatformId,
                        Settings = []
                    };

                // The render passes _template.Platform.Value to both selectors, so Platform must
                // not stay null once the page renders. A loaded template without a platform falls
                // back to the enum's default value.
                _template.Platform ??= default(IntuneSettingsPlatformTypeUi);

                // All three dictionaries start empty. ProcessDeviceIntuneSettings requires
                // TextSettings to be non-null and returns early otherwise.
                _deviceIntuneSettings = new DeviceIntuneSettingsUi
                {
                    TextSettings = new Dictionary<string, string>(),
                    ToggleSettings = new Dictionary<string, bool>(),
                    SelectSettings = new Dictionary<string, int>()
                };

                // Fills the dictionaries from the template's stored settings. It also appends
                // minimal catalog entries, but the next step replaces them with the list the
                // controller returns.
                await ProcessDeviceIntuneSettings();

                // The controller receives the filled dictionaries and the platform, and returns
                // the full catalog setting objects (display names, behaviors, dependencies) that
                // the controls are rendered from.
                var initializedSettings = await Controller.LoadTemplateIntuneCatalogSettings(_deviceIntuneSettings, _template?.Platform ?? default(IntuneSettingsPlatformTypeUi));

                // replace catalog settings with the loaded template settings
                _intuneCatalogSettings = initializedSettings.ToList();

                // Dependents are requested only when there are settings; null ids are sent as
                // empty strings.
                if (_intuneCatalogSettings.Any())
                {
                    // get settings dependents
                    var settingsDependents = await Controller.LoadDependentIntuneCatalogSettings(_intuneCatalogSettings.Select(s => s.SettingId ?? string.Empty).ToArray());

                    // A new list replaces any dependents gathered earlier. Later additions go
                    // through SetDependentSettings, which appends only entries it does not already
                    // hold.
                    _dependentSettings = new List<IntuneSettingUi>(settingsDependents);
                }

                RefreshSettings();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Reached both on success and after a caught exception, so the settings spinner does
            // not stay on after initialization.
            _loadingSettings = false;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Orders by SettingId before grouping, so settings inside each group appear in id order
        /// and categories appear in the order of their first id. Example: ids b (category X), a
        /// (category Y) and c (category X) give the groups Y[a] and X[b, c].
        /// </summary>
        private void RefreshSettings()
        {
            // group settings by category for UI
            _intuneSettingsByCategory = _intuneCatalogSettings
                .OrderBy(s => s.SettingId)
                .GroupBy(s => s.Category)
                .ToArray();
        }

        // determines if Process button is disabled
        private bool IsProcessButtonDisabled()
        {
            // The Process button stays disabled until the file input component has rendered and
            // been captured.
            if (_filesUpload is null) return true;

            // An empty upload counts the same as no upload.
            return _fileData is null || _fileData.Length == 0;
        }

        // processes device intune settings
        private async Task ProcessDeviceIntuneSettings()
        {
            // Runs only when the template and the text dictionary exist; ToggleSettings is checked
            // later, inside ProcessBoolValue.
            if (_template is null || _deviceIntuneSettings is null || _deviceIntuneSettings.TextSettings is null) return;

            // first get all current settings
            var settings = _template.Settings ?? [];

            foreach (var setting in settings)
            {
                // A stored setting without an id cannot be keyed in the dictionaries, so it is
                // skipped.
                if (string.IsNullOrEmpty(setting.SettingId)) continue;

                _intuneCatalogSettings.Add(new IntuneSettingUi
                {
                    SettingId = setting.SettingId,
                    Options = setting.Options
                });

                // Only a toggle behavior, matched without regard to case, goes through boolean
                // parsing. Every other behavior, including none, stores the raw value as text: the
                // key is added, or the value of an existing key is overwritten.
                if (!string.IsNullOrEmpty(setting.UxBehavior) && setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
                {
                    await ProcessBoolValue(setting, setting.Value ?? string.Empty);
                }
                else if (_deviceIntuneSettings.TextSettings.All(s => s.Key != setting.SettingId))
                {
                    _deviceIntuneSettings.TextSettings.Add(setting.SettingId, setting.Value ?? string.Empty);
                }
                else
                {
                    _deviceIntuneSettings.TextSettings[setting.SettingId] = setting.Value ?? string.Empty;
                }
            }
        }

        // processes bool value
        // (the option value for toggle buttons)
        private async Task ProcessBoolValue(IntuneDeviceTemplateSettingUi setting, string settingValue)
        {
            // The method completes synchronously; awaiting a completed task only gives it an async
            // signature.
            await Task.CompletedTask;

            // An empty value adds no dictionary entry, so a stored toggle with an empty value gets
            // no ToggleSettings entry here.
            if (string.IsNullOrEmpty(setting.SettingId) || string.IsNullOrEmpty(settingValue) || _deviceIntuneSettings is null || _deviceIntuneSettings.ToggleSettings is null) return;

            // Importing policy with multiple toggle settings with long IDs
            // Reason: (intune builds long SettingInstanceTemplateReference.Id for boolean type settings): "deviceConfiguration--root_root_policy_settings_werdefender_core_werdefender_core_attacksurfacereductionrules_rules_random_id_tail_nr
            // this cannot be determined in the import process since the root, id and option is different and given under different elements in policyj
            // So, map those and add values
            // Only value that should be considered in our elements for example: <value>device_vendor_msft_policy_config_defender_attacksurfacereductionrules_3</value>

            var value = false;

            // Try to convert to boolean directly 
            if (!string.IsNullOrEmpty(setting.Options))
            {
                // Options is a JSON array of IntuneOptionUi. The incoming value is matched against
                // an option's ItemId, and that option's OptionValue.Value is parsed as a bool.
                var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);

                // If Options is present but parses to null or an empty array, the value stays
                // false.
                if (options is not null && options.Any())
                {
                    var option = options.FirstOrDefault(d => !string.IsNullOrEmpty(d.ItemId) && d.ItemId.Equals(settingValue));

                    // Uses the matched option's own boolean when it parses as true or false;
                    // otherwise the name heuristic below decides.
                    if (option is not null && !string.IsNullOrEmpty(option.OptionValue?.Value) && bool.TryParse(option.OptionValue.Value, out var result))
                    {
                        value = result;
                    }
                    else
                    {
                        // Heuristic for values that are option ids rather than booleans: the
                        // result is true unless the value ends in '0' or equals False, ignoring
                        // case. Example: ..._rules_1 gives true, ..._rules_0 gives false and FALSE
                        // gives false.
                        value = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
                    }
                }
            }
            else
            {
                // Without options the value is expected to be a plain boolean, such as the True or
                // False strings that PrepareTemplate writes with bool.ToString.
                if (bool.TryParse(settingValue, out var result))
                {
                    value = result;
                }
                else
                {
                    // Same fallback as above: enabled gives true and 0 gives false.
                    value = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
                }
            }

            // Adds the key or overwrites the existing one, so importing the same toggle more than
            // once keeps the last value.
            if (_deviceIntuneSettings.ToggleSettings.All(s => s.Key != setting.SettingId))
            {
                _deviceIntuneSettings.ToggleSettings.Add(setting.SettingId, value);
            }
            else
            {
                _deviceIntuneSettings.ToggleSettings[setting.SettingId] = value;
            }
        }

        // removes item from the catalog
        private void RemoveItem(IntuneSettingUi setting)
        {
            // remove setting from catalog
            _intuneCatalogSettings = _intuneCatalogSettings.Where(s => !string.IsNullOrEmpty(s.SettingId)
                                                                       && !s.SettingId.Equals(setting.SettingId)).ToList();

            // The catalog and the grouping are updated before the dictionaries are checked. The
            // filter keeps only entries whose SettingId is non-empty and differs from the removed
            // one.
            RefreshSettings();

            // Cleaning the dictionaries needs an id. A setting removed here also stays out of the
            // saved template, because PrepareTemplate builds Settings only from the dictionaries.
            if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId)) return;

            // remove settings values from toggle settings or text settings dictionaries
            if (_deviceIntuneSettings.ToggleSettings is not null && _deviceIntuneSettings.ToggleSettings.Any(s => s.Key == setting.SettingId))
            {
                _deviceIntuneSettings.ToggleSettings.Remove(setting.SettingId);
            }

            // Both dictionaries are checked, so an id present in each is removed from both.
            if (_deviceIntuneSettings.TextSettings is not null && _deviceIntuneSettings.TextSettings.Any(s => s.Key == setting.SettingId))
            {
                _deviceIntuneSettings.TextSettings.Remove(setting.SettingId);
            }

            // RemoveItem runs as a click callback; StateHasChanged requests a re-render after the
            // list has been replaced.
            StateHasChanged();
        }

        // gets dropdown items
        private IEnumerable<DropdownItem<string>> GetDropdownItems(string options)
        {
            // No options, or an empty JSON array, gives an empty item list. Malformed JSON throws
            // from JsonConvert during render.
            if (string.IsNullOrEmpty(options))
            {
                return Array.Empty<DropdownItem<string>>();
            }

            var optionItems = JsonConvert.DeserializeObject<IntuneOptionUi[]>(options);

            if (optionItems is null || !optionItems.Any())
            {
                return Array.Empty<DropdownItem<string>>();
            }

            // Each option becomes an item keyed by ItemId, which is the value TextSettings stores
            // for this setting. Labels longer than DropdownMaxLength are cut, so a 130-character
            // DisplayName shows its first 100 characters.
            return optionItems.Select(o => new DropdownItem<string>
            {
                Key = o.ItemId ?? string.Empty,
                Label = o.DisplayName is not null && o.DisplayName.Length > DropdownMaxLength ? o.DisplayName.Substring(0, DropdownMaxLength) : o.DisplayName ?? string.Empty,
            });
        }

        // on templates selected handler
        private async Task OnIntuneTemplatesSelected(IntuneDeviceTemplateUi[] templates)
        {
            // An empty selection does nothing and leaves _isLoading untouched.
            if (!templates.Any()) return;

            try
            {
                _isLoading = true;

                // load settings from templates
                var importedSettings = await Controller.LoadIntuneCatalogSettingsFromTemplates(templates.Select(t => t.Id).ToArray(), _template?.Platform ?? default(IntuneSettingsPlatformTypeUi));

                // Imported values merge into the current ones: existing ids are overwritten, new
                // ids are added, and nothing is removed.
                await ProcessImportedSettings(importedSettings);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Cleared after success or after a caught error.
            _isLoading = false;
        }

        // on intune settings selected handler
        // can have some dependent settings
        private async Task OnIntuneSettingsSelected(IntuneSettingUi[] selectedSettings)
        {
            await Task.CompletedTask;

            // Nothing can be recorded before the dictionaries exist.
            if (_deviceIntuneSettings is null) return;

            // set the dependent settings if there're some
            if (selectedSettings.Any())
            {
                // Dependents are fetched before the settings are added, so later toggle or
                // dropdown changes on the new settings can find their required dependents in
                // _dependentSettings.
                await SetDependentSettings(selectedSettings.Select(s => s.SettingId ?? string.Empty).ToArray());
            }

            // add selected settings to the catalog
            foreach (var setting in selectedSettings)
            {
                // Each selected setting gets a catalog entry and a default value, while settings
                // already present keep their current value.
                SetIntuneSelectedSetting(setting);
            }

            RefreshSettings();

            StateHasChanged();
        }

        // processes file
        private async Task ProcessFile()
        {
            // Processing requires uploaded bytes and both dictionaries; without data the Process
            // button is also disabled.
            if (_fileData is null || _deviceIntuneSettings is null || _deviceIntuneSettings.TextSettings is null || _deviceIntuneSettings.ToggleSettings is null) return;

            try
            {
                _isLoading = true;

                // get imported settings
                var importedSettings = await Controller.LoadIntuneCatalogSettingsFromFile(_fileData, _template?.Platform ?? default(IntuneSettingsPlatformTypeUi));

                // The controller parses the uploaded JSON for the current platform, and the result
                // goes through the same merge as template imports.
                await ProcessImportedSettings(importedSettings);

            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            _isLoading = false;
        }

        // processing imported settings from file or templates
        private async Task ProcessImportedSettings(ImportedIntuneSettingsUi importedSettings)
        {
            //check settings
            if (_deviceIntuneSettings is null)
                _deviceIntuneSettings = new DeviceIntuneSettingsUi()
                {
                    TextSettings = new Dictionary<string, string>(),
                    ToggleSettings = new Dictionary<string, bool>()
                };

            // From here on both dictionaries are non-null, even if they were null before this
            // call.
            _deviceIntuneSettings.TextSettings ??= new Dictionary<string, string>();
            _deviceIntuneSettings.ToggleSettings ??= new Dictionary<string, bool>();

            // Collects each imported id once, in first-seen order, for a single dependents request
            // at the end.
            var settingsIds = new List<string>();

            // add header category and settings
            foreach (var setting in importedSettings.Items ?? [])
            {
                // Items are skipped when they lack a setting, a SettingId or a value, so an
                // imported setting with an empty value is neither shown nor stored.
                if (setting.Setting is null || string.IsNullOrEmpty(setting.Setting.SettingId) || string.IsNullOrEmpty(setting.Value) || string.IsNullOrEmpty(setting.Setting.SettingId)) continue;

                // The catalog keeps the first object seen for an id; a later import with the same
                // id only updates the value.
                if (!_intuneCatalogSettings.Any(s => !string.IsNullOrEmpty(s.SettingId) && s.SettingId.Equals(setting.Setting.SettingId)))
                {
                    _intuneCatalogSettings.Add(setting.Setting);
                }

                // Toggle values go through ProcessBoolValue with a temporary template-setting
                // object that carries the catalog setting's id, options and behavior. Option ids
                // from the import therefore resolve to booleans the same way stored values do.
                if (!string.IsNullOrEmpty(setting.Setting.UxBehavior) && setting.Setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
                {
                    await ProcessBoolValue(new IntuneDeviceTemplateSettingUi
                    {
                        SettingId = setting.Setting.SettingId,
                        Id = setting.Setting.Id,
                        Options = setting.Setting.Options,
                        UxBehavior = setting.Setting.UxBehavior
                    }, setting.Value);
                }
                else if (_deviceIntuneSettings.TextSettings.All(s => s.Key != setting.Setting.SettingId))
                {
                    // Non-toggle values are stored as text; in the else branch a later import of
                    // an id that already has a value overwrites it.
                    _deviceIntuneSettings.TextSettings.Add(setting.Setting.SettingId, setting.Value);
                }
                else
                {
                    _deviceIntuneSettings.TextSettings[setting.Setting.SettingId] = setting.Value;
                }

                if (!settingsIds.Contains(setting.Setting.SettingId))
                {
                    settingsIds.Add(setting.Setting.SettingId);
                }
            }

            // set dependent settings
            if (settingsIds.Any())
            {
                // One request covers all imported ids, and SetDependentSettings skips dependents
                // that are already known.
                await SetDependentSettings(settingsIds.ToArray());
            }

            // refresh settings
            RefreshSettings();

            // A re-render is requested because this method runs from a dialog or file callback
            // after awaits.
            StateHasChanged();
        }

        /// <summary>
        /// Appends the dependents returned for the given ids, skipping any whose SettingId matches
        /// an entry already in _dependentSettings. Calls for overlapping selections therefore do
        /// not add known entries again.
        /// </summary>
        private async Task SetDependentSettings(string[] settingsIds)
        {
            var settingsDependents = (await Controller.LoadDependentIntuneCatalogSettings(settingsIds))
                .Where(s => !_dependentSettings.Any(d => !string.IsNullOrEmpty(d.SettingId) && d.SettingId.Equals(s.SettingId)));

            _dependentSettings.AddRange(settingsDependents);
        }

        // on file data changed
        // uploaded json file content
        private void OnFileDataChanged(byte[] data)
        {
            // Only stores the bytes; nothing is parsed until the Process button runs ProcessFile.
            _fileData = data;
        }

        #endregion

        #region Handlers

        // on save
        private async Task HandleSubmit(EditContext obj)
        {
            // The captured form must exist and validate; otherwise the submit does nothing and
            // _isUpdating is never set.
            if (_editForm is null || !await _editForm.Validate()) return;

            try
            {
                _isUpdating = true;

                // set template settings
                PrepareTemplate();

                // validate the settings
                var validationResult = await Controller.ValidateIntunePolicySettings(_template?.Settings ?? []);

                // A failed compatibility check fills the localized format with the setting name,
                // its value and the incompatible settings, each in double quotes and joined by
                // commas (for example "a", "b"). Nothing is saved in that case.
                if (!validationResult.IsValid)
                {
                    await JsHelper.ToastWarning(Js, 
                        string.Format(LocalizationHelper.Localize<Edit>(this, "Message.NotCompatible"), 
                        validationResult.SettingName,
                        validationResult.SettingValue,
                        string.Join(", ", validationResult.NotCompatibleSettings?.Select(s => $"\"{s}\"") ?? [])), 
                        default, 
                        5000);
                    
                    // Reset here because this early return skips the reset at the end of the
                    // method.
                    _isUpdating = false;

                    StateHasChanged();
                    
                    return;
                }

                // set template
                await BackgroundActions.RunActionAsync(async () =>
                    {
                        // set template
                        TemplateId = await Controller.SetIntuneDeviceTemplate(_template ?? new IntuneDeviceTemplateUi());

                        // The message arguments that test TemplateId > 0 are evaluated before
                        // RunActionAsync is called. The first save of a new template therefore
                        // uses the Add messages, even though the action sets TemplateId.
                        if (_template is not null)
                        {
                            // The returned id is written back, so a second Save targets the same
                            // template and settings built later by SetTemplateSettings carry this
                            // id.
                            _template.Id = TemplateId;
                        }

                    }, TemplateId > 0 ? LocalizationHelper.Localize<Edit>(this, "Init.Edit") : LocalizationHelper.Localize<Edit>(this, "Init.Add"),
                    TemplateId > 0 ? LocalizationHelper.Localize<Edit>(this, "Success.Edit") : LocalizationHelper.Localize<Edit>(this, "Success.Add"), "");

                // save and exit ?
                if (_buttonsPanel.IsSaveAndExitSubmit)
                {
                    // Save and exit leaves the page only after the save call has returned; plain
                    // Save stays on the page with the new id in place.
                    RedirectBack();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            
            // Reached after success, after the redirect and after a caught exception.
            _isUpdating = false;
        }

        /// <summary>
        /// Rebuilds _template.Settings from scratch out of the two dictionaries, text entries first
        /// and toggles second; catalog entries without a dictionary value are not saved. Example:
        /// TextSettings {a: 5} and ToggleSettings {b: true} give Settings [a = 5, b = True].
        /// </summary>
        private void PrepareTemplate()
        {
            _template ??= new IntuneDeviceTemplateUi();

            // Clearing first means a setting removed from the dictionaries cannot survive from an
            // earlier save or export.
            _template.Settings = [];

            // Without dictionaries the template ends up with no settings.
            if (_deviceIntuneSettings is null) return;

            // text setttings
            // they could be numbers, strings, but also (multi)choice values
            foreach (var setting in _deviceIntuneSettings.TextSettings ?? new Dictionary<string, string>())
            {
                SetTemplateSettings(setting.Key, setting.Value ?? string.Empty);
            }

            // toggle settings
            foreach (var setting in _deviceIntuneSettings.ToggleSettings ?? new Dictionary<string, bool>())
            {
                // bool.ToString writes True or False, which ProcessBoolValue parses back when the
                // template is loaded again.
                SetTemplateSettings(setting.Key, setting.Value.ToString());
            }
        }

        // sets the template settings
        private void SetTemplateSettings(string settingId, string value)
        {
            // check if setting with the passed id exists in the template settings
            var setting = _template?.Settings?.FirstOrDefault(s => !string.IsNullOrEmpty(s.SettingId) && s.SettingId == settingId);

            // set value and continue
            if (setting is not null)
            {
                // An id already added in this pass, for example one present in both dictionaries,
                // keeps a single entry, and the toggle value written later replaces the text
                // value. Otherwise a new entry is appended, with display name, options and catalog
                // id copied from the matching catalog setting, or empty strings and 0 when the id
                // is not in the catalog. TemplateId is 0 for a template that has not been saved
                // yet.
                setting.Value = value;
                return;
            }

            // get the original setting
            var origSetting = _intuneCatalogSettings.FirstOrDefault(s =>
                !string.IsNullOrEmpty(s.SettingId) && s.SettingId == settingId);
            
            // append the setting with the passed setting id
            _template.Settings = _template.Settings?.Append(new IntuneDeviceTemplateSettingUi
            {
                SettingId = settingId,
                Value = value,
                TemplateId = _template.Id,
                DisplayName = origSetting?.DisplayName ?? string.Empty,
                Options = origSetting?.Options ?? string.Empty,
                SettingCatalogId = origSetting?.Id ?? 0
            }).ToArray();
        }

        // cancel and exit
        private void RedirectBack()
        {
            // Goes to the template list page built from the policy-settings control; used by
            // Cancel and exit and after Save and exit.
            var url = UrlInfo.BuildUrl(Control.PolicySettings_IntuneDeviceTemplates);

            NavigationManager.NavigateTo(url);
        }

        // returns a css class for the setting on UI
        // deleted or deprecated settings are marked as red or yellow
        private string GetItemClass(IntuneSettingUi setting)
        {
            // Deleted takes precedence, so a setting that is both deleted and deprecated is shown
            // as text-danger.
            if (setting.Deleted) return "text-danger";
            if (setting.MarkedAsDeprecated) return "text-warning";

            return string.Empty;
        }

        // on platform changed handler
        // removes selected settings
        private async Task OnPlatformChanged(IntuneSettingsPlatformTypeUi? platform)
        {
            // Changing the platform discards every setting and value, then reloads both selectors.
            await ClearSettings(platform);
        }

        // on clear button clicked
        // handler
        private async Task OnClearClicked()
        {
            // Clearing asks for confirmation first and keeps the current platform.
            if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Edit>(this, "Confirm.Clear"))) return;

            await ClearSettings(_template?.Platform ?? default(IntuneSettingsPlatformTypeUi));
        }

        // on export clicked
        // handler
        private async Task OnExportClicked()
        {
            try
            {
                _isExporting = true;

                // The template's Settings are prepared from the current values before export.
                PrepareTemplate();

                // Exports the rebuilt settings for the current platform; the controller returns
                // the file content as bytes.
                var exportedObjectBytes = await Controller.ExportIntuneDevicesPolicy(_template?.Settings ?? [], _template?.Platform ?? default(IntuneSettingsPlatformTypeUi));

                // An empty byte array means there is nothing to save, so no download starts.
                if (exportedObjectBytes.Any())
                {
                    await CommonJs.SaveAs("exported.json", exportedObjectBytes);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Cleared after the export or after a caught error.
            _isExporting = false;
        }

        /// <summary>
        /// Sets the template's platform, empties its settings, replaces all three dictionaries and
        /// the catalog with empty instances and empties the grouping. It then awaits Reload on each
        /// captured selector before re-rendering. Dependents gathered earlier stay in
        /// _dependentSettings.
        /// </summary>
        private async Task ClearSettings(IntuneSettingsPlatformTypeUi? platform)
        {
            // A template is created only if none exists, so the name and other fields of an
            // existing template are kept.
            _template ??= new IntuneDeviceTemplateUi()
            {
                Name = string.Empty,
                Settings = []
            };

            _template.Platform = platform;
            _template.Settings = [];

            if (_deviceIntuneSettings is not null)
            {
                _deviceIntuneSettings.TextSettings = new Dictionary<string, string>();
                _deviceIntuneSettings.ToggleSettings = new Dictionary<string, bool>();
                _deviceIntuneSettings.SelectSettings = new Dictionary<string, int>();
            }

            _intuneSettingsByCategory = Array.Empty<IGrouping<string, IntuneSettingUi>>();
            _intuneCatalogSettings = new List<IntuneSettingUi>();

            // The null checks are needed because the selectors may not be captured yet if this
            // runs before the form has rendered.
            if (_intuneTemplatesSelector is not null)
            {
                await _intuneTemplatesSelector.Reload();
            }

            if (_intuneSettingsSelector is not null)
            {
                await _intuneSettingsSelector.Reload();
            }

            StateHasChanged();
        }

        /// <summary>
        /// Adds a setting to the catalog if its id is new, and gives it a default value only when
        /// it has none, so selecting a setting again never resets its value. Defaults: no behavior
        /// gets an empty text value, toggle gets false, and anything else gets the first option's
        /// ItemId or an empty string.
        /// </summary>
        private void SetIntuneSelectedSetting(IntuneSettingUi setting)
        {
            // Needs the dictionaries and an id, because every value is keyed by SettingId.
            if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId)) return;

            if (_intuneCatalogSettings.All(s => s.SettingId != setting.SettingId))
            {
                _intuneCatalogSettings.Add(setting);
            }

            // A setting with no UX behavior gets an empty text value entry, which its text editor
            // reads.
            if (string.IsNullOrEmpty(setting.UxBehavior))
            {
                if (_deviceIntuneSettings.TextSettings is not null && !_deviceIntuneSettings.TextSettings.ContainsKey(setting.SettingId))
                {
                    _deviceIntuneSettings.TextSettings.Add(setting.SettingId, string.Empty);
                }

                return;
            }

            // ux behavior
            if (setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
            {
                // The toggle default is false; when ToggleSettings is null no entry is added.
                if (_deviceIntuneSettings.ToggleSettings is not null &&
                    _deviceIntuneSettings.ToggleSettings.All(s => s.Key != setting.SettingId))
                {
                    _deviceIntuneSettings.ToggleSettings.Add(setting.SettingId, false);
                }
            }
            else
            {
                // select settings and other settings keep string value
                // set it as an empty string or the first item in the collection
                var readOnlyValue = string.Empty;

                if (!string.IsNullOrEmpty(setting.Options))
                {
                    // Example: options [{ItemId: x}, {ItemId: y}] preselect x, which is the first
                    // item the dropdown lists.
                    var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);

                    if (options is not null && options.Any())
                    {
                        readOnlyValue = options.First().ItemId ?? string.Empty;
                    }
                }

                if (_deviceIntuneSettings.TextSettings is not null &&
                    _deviceIntuneSettings.TextSettings.All(s => s.Key != setting.SettingId))
                {
                    _deviceIntuneSettings.TextSettings.Add(setting.SettingId, readOnlyValue);
                }
            }
        }

        // removes the intune settings from selected items
        private void RemoveIntuneSelectedSetting(IntuneSettingUi setting)
        {
            // Used when a required dependent is switched off. Unlike RemoveItem it neither
            // regroups nor re-renders, and leaves that to the caller.
            if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId)) return;

            // remove setting from the catalog
            if (_intuneCatalogSettings.Any(s => s.SettingId == setting.SettingId))
            {
                // Replaces the catalog list with a filtered copy; the grouping still shows the old
                // contents until the caller regroups.
                _intuneCatalogSettings = _intuneCatalogSettings.Where(s => s.SettingId != setting.SettingId).ToList();
            }

            // remove its value from toggle or text settings
            if (_deviceIntuneSettings.ToggleSettings is not null && _deviceIntuneSettings.ToggleSettings.Any(s => s.Key == setting.SettingId))
            {
                _deviceIntuneSettings.ToggleSettings.Remove(setting.SettingId);
                // Returning here means an id found in ToggleSettings is not also looked up in
                // TextSettings.
                return;
            }

            if (_deviceIntuneSettings.TextSettings is not null && _deviceIntuneSettings.TextSettings.Any(s => s.Key == setting.SettingId))
            {
                _deviceIntuneSettings.TextSettings.Remove(setting.SettingId);
            }
        }

        // on switch value changed
        private async Task OnSwitchValueChanged(bool value, IntuneSettingUi setting)
        {
            await Task.CompletedTask;

            // Needs a valid id and the toggle dictionary. The new state is written before any
            // dependents are handled.
            if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId) || _deviceIntuneSettings.ToggleSettings is null) return;

            _deviceIntuneSettings.ToggleSettings[setting.SettingId] = value;

            //once settings boolean value has been changed, process dependent settings if any
            if (setting.Dependencies is null) return;

            // Only option dependencies that name a dependent setting through DependedOnBy are
            // considered.
            var dependencies = setting.Dependencies
                .Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy))
                .ToArray();

            if (!dependencies.Any()) return;

            foreach (var dependency in dependencies)
            {
                //dependedOnBy = root of a setting that depends on valueof this setting
                //if dependent is required: set or remove the dependead setting
                if (dependency.Required)
                {
                    // The dependent must already be in _dependentSettings, which is filled when
                    // settings are loaded, selected or imported; if it is not there, the change
                    // has no effect on it.
                    var dependencySetting = _dependentSettings.FirstOrDefault(d => d.SettingId == dependency.DependedOnBy);

                    if (dependencySetting is not null)
                    {
                        // Switching on adds the required dependent with its default value, and
                        // switching off removes it together with its value. Example: turning on a
                        // switch whose dependency names setting D adds D to the catalog, provided
                        // D was loaded as a dependent.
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

            // refresh
            _intuneSettingsByCategory = _intuneCatalogSettings.GroupBy(s => s.Category).ToArray();

            // The grouping assigned just above comes straight from the catalog list without the
            // SettingId ordering that RefreshSettings applies, so items follow the order they were
            // added in.
            StateHasChanged();
        }

        /// <summary>
        /// Stores the chosen ItemId in TextSettings. For each required option dependency it adds
        /// the dependent when the chosen value is one of this setting's options and the dependent
        /// lists that ItemId as a DependentOn; otherwise it removes the dependent.
        /// </summary>
        private async Task OnDropdownValueChanged(string value, IntuneSettingUi setting)
        {
            await Task.CompletedTask;

            if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId) || _deviceIntuneSettings.TextSettings is null) return;

            _deviceIntuneSettings.TextSettings[setting.SettingId] = value;

            //once the setting has been changed, process dependent settings if any and settings has dependencies
            if (setting.Dependencies is null) return;

            var dependencies = setting.Dependencies
                .Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy))
                .ToArray();

            if (!dependencies.Any()) return;

            foreach (var dependency in dependencies)
            {
                //dependedOnBy = root of a setting that depends on valueof this setting
                //if dependent is required: set or remove the dependead setting
                if (dependency.Required)
                {
                    var dependencySetting = _dependentSettings.FirstOrDefault(d => d.SettingId == dependency.DependedOnBy);
                    // A dependent without its own dependency list, or a setting without options,
                    // is left untouched.
                    if (dependencySetting is not null &&
                        dependencySetting.Dependencies is not null &&
                        !string.IsNullOrEmpty(setting.Options))
                    {
                        var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
                        if (options is not null)
                        {
                            // Example: choosing opt_2 when the dependent has DependentOn opt_2
                            // finds a match and adds it; choosing opt_1 finds none and removes the
                            // dependent with its value.
                            var isMatch = options.FirstOrDefault(d => dependencySetting.Dependencies is not null &&
                                                                      d.ItemId == value &&
                                                                      dependencySetting.Dependencies
                                                                          .Any(s => !string.IsNullOrEmpty(s.DependentOn) && s.DependentOn == d.ItemId));

                            if (isMatch is not null)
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

            // refresh
            _intuneSettingsByCategory = _intuneCatalogSettings.GroupBy(s => s.Category).ToArray();

            // Re-renders after the regroup above, which, as in the switch handler, keeps list
            // order.
            StateHasChanged();
        }

        #endregion


        #region Rendering

        /// <summary>
        /// Builds the page inside the container: a spinner until the template and dictionaries
        /// exist, then the edit form with name, platform, baseline switch, action buttons, file
        /// import panel, both selector dialogs, category panels and submit buttons. Sequence
        /// numbers are fixed per call site, as the Blazor diff expects, including those reused
        /// inside loops.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.FormGroups.PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.PolicySettings_IntuneDeviceTemplateEdit);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(3, "AccessControl", Control.PolicySettings_IntuneDeviceTemplateEdit);
            // The container is given edit access for the template-edit control.
            builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Edit);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(pageBuilder =>
            {
                // The form below uses both objects without null checks, so it is rendered only
                // once initialization has built them.
                if (_deviceIntuneSettings is null || _template is null)
                {
                    pageBuilder.OpenComponent<Spinner>(6);
                    pageBuilder.CloseComponent();
                    return;
                }

                pageBuilder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(7);
                pageBuilder.AddComponentParameter(8, "Model", _template);
                // HandleSubmit runs only after the form reports a valid model.
                pageBuilder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                pageBuilder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // template name
                    formBuilder.OpenComponent<EditorWithLabelFor<string>>(11);
                    formBuilder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => _template.Name));
                    formBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<TextInput<string>>(14);
                        inputBuilder.AddComponentParameter(15, "Value", _template.Name);
                        // The callback writes the new name straight into the template.
                        inputBuilder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _template.Name = value));
                        inputBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(17, "\r\n            ");

                    // platform
                    formBuilder.OpenComponent<EditorWithLabelFor<IntuneSettingsPlatformTypeUi?>>(18);
                    formBuilder.AddComponentParameter(19, "For", (Expression<Func<IntuneSettingsPlatformTypeUi?>>)(() => _template.Platform));
                    formBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<DropdownEnum<IntuneSettingsPlatformTypeUi>>(21);
                        inputBuilder.AddComponentParameter(22, "Class", "d-block");
                        inputBuilder.AddComponentParameter(23, "Value", _template.Platform);
                        // Platform changes go through OnPlatformChanged, which clears all settings
                        // instead of only updating the value.
                        inputBuilder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<IntuneSettingsPlatformTypeUi?>(this, OnPlatformChanged));
                        inputBuilder.CloseComponent();
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(25, "\r\n            ");

                    // baseline policy
                    formBuilder.OpenComponent<CheckBoxFor<bool>>(26);
                    formBuilder.AddComponentParameter(27, "For", (Expression<Func<bool>>)(() => _template.BaselinePolicy));
                    formBuilder.AddComponentParameter(28, "Class", "mb-3");
                    formBuilder.AddComponentParameter(29, "IsSwitch", true);
                    formBuilder.AddComponentParameter(30, "Checked", _template.BaselinePolicy);
                    formBuilder.AddComponentParameter(31, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _template.BaselinePolicy = value));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(32, "\r\n            ");

                    // select settings
                    formBuilder.OpenComponent<Button>(33);
                    formBuilder.AddComponentParameter(34, "Class", "mb-3");
                    formBuilder.AddComponentParameter(35, "Style", ButtonStyle.Default);
                    // The selector references are captured later in this same render, so these
                    // lambdas read them at click time, by which point they are set.
                    formBuilder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, () => _intuneSettingsSelector.OpenDialog()));
                    formBuilder.AddComponentParameter(37, "IsLoading", _isLoading);
                    formBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(39, LocalizationHelper.Localize<Edit>(this, "Button.SelectSettings"));
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(40, "\r\n            ");

                    // select templates
                    formBuilder.OpenComponent<Button>(41);
                    formBuilder.AddComponentParameter(42, "Class", "mb-3");
                    formBuilder.AddComponentParameter(43, "Style", ButtonStyle.Default);
                    formBuilder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, () => _intuneTemplatesSelector.OpenDialog()));
                    formBuilder.AddComponentParameter(45, "IsLoading", _isLoading);
                    formBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(47, LocalizationHelper.Localize<Edit>(this, "Button.SelectTemplates"));
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(48, "\r\n            ");

                    // clear
                    formBuilder.OpenComponent<Button>(49);
                    formBuilder.AddComponentParameter(50, "Class", "mb-3");
                    formBuilder.AddComponentParameter(51, "Style", ButtonStyle.Default);
                    // Clear has no loading state; OnClearClicked asks for confirmation before
                    // resetting.
                    formBuilder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, OnClearClicked));
                    formBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(54, LocalizationHelper.Localize<Edit>(this, "Button.Clear"));
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(55, "\r\n            ");

                    // export
                    formBuilder.OpenComponent<Button>(56);
                    formBuilder.AddComponentParameter(57, "Class", "mb-3");
                    formBuilder.AddComponentParameter(58, "Style", ButtonStyle.Default);
                    formBuilder.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create(this, OnExportClicked));
                    formBuilder.AddComponentParameter(60, "IsLoading", _isExporting);
                    formBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(62, LocalizationHelper.Localize<Edit>(this, "Button.Export"));
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(63, "\r\n\r\n            ");

                    // file import
                    formBuilder.OpenComponent<CollapsedPanel>(64);
                    formBuilder.AddComponentParameter(65, "ThinLayout", true);
                    formBuilder.AddComponentParameter(66, "BodyClass", "w-card-body ml-auto mr-auto");
                    formBuilder.AddAttribute(67, "Header", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.AddContent(68, LocalizationHelper.Localize<Edit>(this, "File.Import"));
                    }));
                    formBuilder.AddAttribute(69, "Body", (RenderFragment)(bodyBuilder =>
                    {
                        bodyBuilder.OpenElement(70, "div");
                        bodyBuilder.AddAttribute(71, "class", "display-grid");
                        bodyBuilder.AddAttribute(72, "b-42pe9nbzgb");
                        bodyBuilder.OpenComponent<InputFileExt>(73);
                        bodyBuilder.AddComponentParameter(74, "Accept", ".json");
                        // Uploaded file bytes are stored in _fileData; the Process button's
                        // disabled state is evaluated again on each render.
                        bodyBuilder.AddComponentParameter(75, "FileDataChanged", EventCallback.Factory.Create<byte[]>(this, OnFileDataChanged));
                        bodyBuilder.AddComponentReferenceCapture(76, value => _filesUpload = (InputFileExt)value);
                        bodyBuilder.CloseComponent();
                        bodyBuilder.AddMarkupContent(77, "\r\n                    ");
                        bodyBuilder.OpenComponent<Button>(78);
                        // Disabled until a file component exists and data has been uploaded.
                        bodyBuilder.AddComponentParameter(79, "Disabled", IsProcessButtonDisabled());
                        bodyBuilder.AddComponentParameter(80, "Style", ButtonStyle.Default);
                        bodyBuilder.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create(this, ProcessFile));
                        bodyBuilder.AddComponentParameter(82, "IsLoading", _isLoading);
                        bodyBuilder.AddAttribute(83, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(84, LocalizationHelper.Localize<Edit>(this, "Button.Process"));
                        }));
                        bodyBuilder.CloseComponent();
                        bodyBuilder.CloseElement();
                    }));
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(85, "\r\n            ");

                    // settings selector
                    formBuilder.OpenComponent<IntuneSettingsSelector>(86);
                    // Platform.Value depends on OnInitializedAsync and ClearSettings never leaving
                    // Platform null.
                    formBuilder.AddComponentParameter(87, "Platform", _template.Platform.Value);
                    formBuilder.AddComponentParameter(88, "IntuneDeviceTemplateId", TemplateId);
                    formBuilder.AddComponentParameter(89, "AddSelectedClicked", EventCallback.Factory.Create<IntuneSettingUi[]>(this, OnIntuneSettingsSelected));
                    formBuilder.AddComponentReferenceCapture(90, value => _intuneSettingsSelector = (IntuneSettingsSelector)value);
                    formBuilder.CloseComponent();
                    formBuilder.AddMarkupContent(91, "\r\n            ");

                    // templates selector
                    formBuilder.OpenComponent<IntuneTemplatesSelector>(92);
                    formBuilder.AddComponentParameter(93, "Platform", _template.Platform.Value);
                    // The templates dialog receives the current template id, and its selection is
                    // merged by OnIntuneTemplatesSelected.
                    formBuilder.AddComponentParameter(94, "CurrentTemplateId", (int?)TemplateId);
                    formBuilder.AddComponentParameter(95, "AddSelectedClicked", EventCallback.Factory.Create<IntuneDeviceTemplateUi[]>(this, OnIntuneTemplatesSelected));
                    formBuilder.AddComponentReferenceCapture(96, value => _intuneTemplatesSelector = (IntuneTemplatesSelector)value);
                    formBuilder.CloseComponent();

                    // During initialization a spinner replaces the category panels, while the
                    // fields above are already rendered.
                    if (_loadingSettings)
                    {
                        formBuilder.OpenComponent<Spinner>(97);
                        formBuilder.CloseComponent();
                    }
                    else
                    {
                        // settings grouped by category
                        foreach (var category in _intuneSettingsByCategory)
                        {
                            // One collapsed panel per category, with a header showing counts and a
                            // body holding the settings grouped by root definition.
                            formBuilder.OpenComponent<CollapsedPanel>(98);
                            formBuilder.AddComponentParameter(99, "ThinLayout", true);
                            formBuilder.AddComponentParameter(100, "BodyClass", "w-card-body ml-auto mr-auto");
                            formBuilder.AddComponentParameter(101, "Collapsed", true);
                            formBuilder.AddAttribute(102, "Header", (RenderFragment)(headerBuilder =>
                            {
                                headerBuilder.AddContent(103, GetHeader(category));
                            }));
                            formBuilder.AddAttribute(104, "Body", (RenderFragment)(bodyBuilder =>
                            {
                                // The group is turned into an array each time the body renders.
                                foreach (var fragment in GetSettingsControls(category.ToArray()))
                                {
                                    bodyBuilder.AddContent(105, fragment);
                                }
                            }));
                            formBuilder.CloseComponent();
                        }
                    }

                    // submit buttons
                    formBuilder.OpenComponent<SubmitButtonsPanel>(106);
                    formBuilder.AddComponentParameter(107, "ShowSaveButton", true);
                    formBuilder.AddComponentParameter(108, "ShowCancelAndExitButton", true);
                    formBuilder.AddComponentParameter(109, "ShowSaveAndExitButton", true);
                    // The && short-circuits while _isUpdating is false, so _buttonsPanel is not
                    // read before it has been captured on the first render.
                    formBuilder.AddComponentParameter(110, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
                    formBuilder.AddComponentParameter(111, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
                    formBuilder.AddComponentParameter(112, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                    formBuilder.AddComponentParameter(113, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
                    formBuilder.AddComponentReferenceCapture(114, value => _buttonsPanel = (SubmitButtonsPanel)value);
                    formBuilder.CloseComponent();
                }));
                // The form reference is captured on the page builder after the form's content is
                // added, and HandleSubmit uses it.
                pageBuilder.AddComponentReferenceCapture(115, value => _editForm = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)value);
                pageBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Turns one category's settings into fragments, one per root-definition group. A
        /// one-setting group renders its control alone. A larger group that contains its root is
        /// wrapped in one FormGroup: the root first, then members whose dependencies name the root
        /// as parent, then the other members. A group without its root renders each member on its
        /// own. Example: R (root), A (parent R) and B (no dependencies) render as R, A, B.
        /// </summary>
        private List<RenderFragment> GetSettingsControls(IntuneSettingUi[] settings)
        {
            // get settings by root display name
            var ctlsByRoot = settings.GroupBy(s => s.RootDefinitionId).ToArray();

            var fragments = new List<RenderFragment>();

            foreach (var grp in ctlsByRoot)
            {
                if (grp.Any())
                {
                    if (grp.Count() == 1)
                    {
                        fragments.Add(GetSettingControl(grp.First() ?? new IntuneSettingUi()));
                    }
                    else
                    {
                        // get the root definition
                        var rootSetting = grp.FirstOrDefault(s => s.SettingId == s.RootDefinitionId);

                        if (rootSetting is not null)
                        {
                            var rootFragments = new List<RenderFragment>
                            {
                                GetSettingControl(rootSetting)
                            };

                            foreach (var item in grp
                                         .Where(i => i.SettingId != i.RootDefinitionId
                                                     && i.Dependencies is not null
                                                     && i.Dependencies
                                                         .Any(d => !string.IsNullOrEmpty(d.ParentSettingId)
                                                                   &&
                                                                   d.ParentSettingId == i.RootDefinitionId)))
                            {
                                rootFragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                            }

                            // This filter is the exact complement of the previous one for non-root
                            // members, so each non-root member is rendered exactly once.
                            foreach (var item in grp
                                         .Where(i => i.SettingId != i.RootDefinitionId
                                                     && (i.Dependencies is null || !i.Dependencies.Any() ||
                                                         !i.Dependencies.Any(d =>
                                                             !string.IsNullOrEmpty(d.ParentSettingId) &&
                                                             d.ParentSettingId == i.RootDefinitionId))))
                            {
                                rootFragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                            }

                            // The list is captured by the fragment and replayed each time the
                            // group renders.
                            fragments.Add(builder =>
                            {
                                builder.OpenComponent<FormGroup>(116);
                                builder.AddAttribute(117, "ChildContent", (RenderFragment)(fragmentBuilder =>
                                {
                                    foreach (var renderFragment in rootFragments)
                                    {
                                        fragmentBuilder.AddContent(118, renderFragment);
                                    }
                                }));
                                builder.CloseComponent();
                            });
                        }
                        else
                        {
                            // Without a root setting there is nothing to head the group, so its
                            // members render one after another in category order.
                            foreach (var item in grp)
                            {
                                fragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                            }
                        }
                    }
                }
            }

            return fragments;
        }

        // gets a setting control depending on its ux behavior
        private RenderFragment GetSettingControl(IntuneSettingUi setting)
        {
            // Chooses the control by UxBehavior: none gives a text input; largeTextBox a five-row
            // text area; toggle a plain switch, or an optional/mandatory switch when options
            // exist; dropdown, or default with options, a dropdown; anything else a text input.
            // Each control sits beside a Remove link that calls RemoveItem.
            if (string.IsNullOrEmpty(setting.UxBehavior))
            {
                return builder =>
                {
                    builder.OpenElement(119, "div");
                    builder.AddAttribute(120, "class", "grid-with-remove");
                    builder.AddAttribute(121, "b-42pe9nbzgb");
                    builder.OpenComponent<EditorWithLabel>(122);
                    builder.AddAttribute(123, "Class", GetItemClass(setting));
                    builder.AddAttribute(124, "Label", setting.DisplayName);
                    builder.AddAttribute(125, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<TextInput<string>>(126);
                        // Indexing requires a TextSettings entry for this id, which
                        // SetIntuneSelectedSetting and the import paths create; a missing key
                        // would throw during render.
                        inputBuilder.AddComponentParameter(127, "Value", _deviceIntuneSettings.TextSettings[setting.SettingId]);
                        inputBuilder.AddComponentParameter(128, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _deviceIntuneSettings.TextSettings[setting.SettingId] = value));
                        inputBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(129, "\r\n                ");
                    builder.OpenComponent<LinkButton>(130);
                    // RemoveButtonVisible receives the setting and the current catalog list and
                    // decides whether the Remove link shows.
                    builder.AddAttribute(131, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddAttribute(132, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddAttribute(133, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(134, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }
            else if (setting.UxBehavior.Equals("largeTextBox"))
            {
                return builder =>
                {
                    builder.OpenElement(135, "div");
                    builder.AddAttribute(136, "class", "grid-with-remove");
                    builder.AddAttribute(137, "b-42pe9nbzgb");
                    builder.OpenComponent<EditorWithLabel>(138);
                    builder.AddAttribute(139, "Class", GetItemClass(setting));
                    builder.AddAttribute(140, "Label", setting.DisplayName);
                    builder.AddAttribute(141, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<TextAreaInput>(142);
                        // Five visible rows for long text; the value is still kept in
                        // TextSettings.
                        inputBuilder.AddAttribute(143, "Rows", (int?)5);
                        inputBuilder.AddAttribute(144, "Value", _deviceIntuneSettings.TextSettings[setting.SettingId]);
                        inputBuilder.AddAttribute(145, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _deviceIntuneSettings.TextSettings[setting.SettingId] = value));
                        inputBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(146, "\r\n                ");
                    builder.OpenComponent<LinkButton>(147);
                    builder.AddAttribute(148, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddAttribute(149, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddAttribute(150, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(151, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }
            else if (setting.UxBehavior.Equals("toggle"))
            {
                // A toggle without options shows a single switch; with options it shows the
                // optional/mandatory switch labelled from those options.
                if (string.IsNullOrEmpty(setting.Options))
                {
                    return builder =>
                    {
                        builder.OpenElement(152, "div");
                        builder.AddAttribute(153, "class", "grid-with-remove");
                        builder.AddAttribute(154, "b-42pe9nbzgb");
                        builder.OpenComponent<FormGroup>(155);
                        builder.AddAttribute(156, "ChildContent", (RenderFragment)(fieldBuilder =>
                        {
                            fieldBuilder.OpenComponent<CheckBox>(157);
                            fieldBuilder.AddAttribute(158, "Class", GetItemClass(setting));
                            fieldBuilder.AddAttribute(159, "IsSwitch", true);
                            // Toggle controls read ToggleSettings with the indexer, so a toggle
                            // setting needs an entry there, normally false from
                            // SetIntuneSelectedSetting.
                            fieldBuilder.AddAttribute(160, "Checked", _deviceIntuneSettings.ToggleSettings[setting.SettingId]);
                            // Changes go through OnSwitchValueChanged, so required dependents
                            // follow the switch.
                            fieldBuilder.AddAttribute(161, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (value) => OnSwitchValueChanged(value, setting)));
                            fieldBuilder.AddAttribute(162, "Label", setting.DisplayName);
                            fieldBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                        builder.AddMarkupContent(163, "\r\n                        ");
                        builder.OpenComponent<LinkButton>(164);
                        builder.AddAttribute(165, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                        builder.AddAttribute(166, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                        builder.AddAttribute(167, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(168, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                    };
                }

                return builder =>
                {
                    builder.OpenElement(169, "div");
                    builder.AddAttribute(170, "class", "grid-with-remove");
                    builder.AddAttribute(171, "b-42pe9nbzgb");
                    builder.OpenComponent<FormGroup>(172);
                    builder.AddAttribute(173, "ChildContent", (RenderFragment)(fieldBuilder =>
                    {
                        fieldBuilder.OpenElement(174, "div");
                        fieldBuilder.AddAttribute(175, "class", GetItemClass(setting));
                        fieldBuilder.AddAttribute(176, "b-42pe9nbzgb");
                        fieldBuilder.AddContent(177, setting.DisplayName);
                        fieldBuilder.CloseElement();
                        fieldBuilder.AddMarkupContent(178, "\r\n                        ");
                        fieldBuilder.OpenComponent<OptionalMandatorySwitch>(179);
                        // Both labels come from the setting's options through
                        // GetSwitchDisplayName, with true passed for the optional label and false
                        // for the mandatory one.
                        fieldBuilder.AddAttribute(180, "OptionalText", GetSwitchDisplayName(setting.Options, true));
                        fieldBuilder.AddAttribute(181, "MandatoryText", GetSwitchDisplayName(setting.Options, false));
                        fieldBuilder.AddAttribute(182, "Value", _deviceIntuneSettings.ToggleSettings[setting.SettingId]);
                        fieldBuilder.AddAttribute(183, "ValueChanged", EventCallback.Factory.Create<bool>(this, (value) => OnSwitchValueChanged(value, setting)));
                        fieldBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(184, "\r\n                    ");
                    builder.OpenComponent<LinkButton>(185);
                    builder.AddAttribute(186, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddAttribute(187, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddAttribute(188, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(189, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }
            else if (setting.UxBehavior.Equals("dropdown") || (setting.UxBehavior.Equals("default") && !string.IsNullOrEmpty(setting.Options)))
            {
                return builder =>
                {
                    builder.OpenElement(190, "div");
                    builder.AddAttribute(191, "class", "grid-with-remove");
                    builder.AddAttribute(192, "b-42pe9nbzgb");
                    builder.OpenComponent<EditorWithLabel>(193);
                    builder.AddAttribute(194, "Class", GetItemClass(setting));
                    builder.AddAttribute(195, "Label", setting.DisplayName);
                    builder.AddAttribute(196, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<Dropdown<string>>(197);
                        inputBuilder.AddAttribute(198, "Class", "d-block w-100");
                        // SelectedKey is the ItemId held in TextSettings, which
                        // SetIntuneSelectedSetting presets to the first option.
                        inputBuilder.AddAttribute(199, "SelectedKey", _deviceIntuneSettings.TextSettings[setting.SettingId]);
                        inputBuilder.AddAttribute(200, "Items", GetDropdownItems(setting.Options ?? string.Empty));
                        // Changes go through OnDropdownValueChanged, which may add or remove
                        // required dependents.
                        inputBuilder.AddAttribute(201, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, (value) => OnDropdownValueChanged(value, setting)));
                        inputBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(202, "\r\n                ");
                    builder.OpenComponent<LinkButton>(203);
                    builder.AddAttribute(204, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddAttribute(205, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddAttribute(206, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(207, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }
            else
            {
                return builder =>
                {
                    builder.OpenElement(208, "div");
                    builder.AddAttribute(209, "class", "grid-with-remove");
                    builder.AddAttribute(210, "b-42pe9nbzgb");
                    builder.OpenComponent<EditorWithLabel>(211);
                    builder.AddAttribute(212, "Class", GetItemClass(setting));
                    builder.AddAttribute(213, "Label", setting.DisplayName);
                    builder.AddAttribute(214, "ChildContent", (RenderFragment)(inputBuilder =>
                    {
                        inputBuilder.OpenComponent<TextInput<string>>(215);
                        // Fallback for any other behavior: the value is edited as plain text.
                        inputBuilder.AddComponentParameter(216, "Value", _deviceIntuneSettings.TextSettings[setting.SettingId]);
                        inputBuilder.AddComponentParameter(217, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _deviceIntuneSettings.TextSettings[setting.SettingId] = value));
                        inputBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.AddMarkupContent(218, "\r\n            ");
                    builder.OpenComponent<LinkButton>(219);
                    builder.AddAttribute(220, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddAttribute(221, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddAttribute(222, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(223, LocalizationHelper.Localize<Edit>(this, "Button.Remove"));
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }
        }

        /// <summary>
        /// Gets the header text for the settings catalog
        /// Header is a category of settings
        /// </summary>
        private RenderFragment GetHeader(IGrouping<string, IntuneSettingUi> category)
        {
            // Example: category Network with 5 settings, 1 deleted and 0 deprecated gives "Network
            // (5), Deleted (1)", with the word taken from localization. The deprecated part is
            // added only when its count is not zero.
            var deleted = category.Count(c => c is not null && c.Deleted);
            var deprecated = category.Count(c => c is not null && c.MarkedAsDeprecated);

            var headerText = $"{category.Key} ({category.Count()})";

            if (deleted != 0)
            {
                headerText = $"{headerText}, {LocalizationHelper.Localize<Edit>(this, "Deleted")} ({deleted})";
            }

            if (deprecated != 0)
            {
                headerText = $"{headerText}, {LocalizationHelper.Localize<Edit>(this, "Deprecated")} ({deprecated})";
            }

            // The class is computed once here and captured by the fragment.
            var headerClass = GetHeaderClass(category);

            return builder =>
            {
                builder.OpenElement(224, "div");
                builder.AddAttribute(225, "class", headerClass);
                builder.AddAttribute(226, "b-42pe9nbzgb");
                builder.AddContent(227, headerText);
                builder.CloseElement();
            };
        }

        /// <summary>
        /// Gets css class for the header
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private string GetHeaderClass(IGrouping<string, IntuneSettingUi> category)
        {
            // Any deleted setting colours the whole header red, even when others are only
            // deprecated.
            if (category.Any(c => c is not null && c.Deleted)) return "text-danger";
            if (category.Any(c => c is not null && c.MarkedAsDeprecated)) return "text-warning";

            return string.Empty;
        }

        #endregion
    }
}
