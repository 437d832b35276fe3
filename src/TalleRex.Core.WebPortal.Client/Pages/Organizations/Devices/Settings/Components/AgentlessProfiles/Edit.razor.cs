/*
 * Provides the page that edits an agentless device profile, or creates one, together with the apps
 * assigned to it. On load, the profile's stored settings are spread into the value dictionaries of
 * _deviceIntuneSettings, keyed by SettingId. The settings to show are kept in
 * _intuneCatalogSettings and grouped by category into _intuneSettingsByCategory for rendering.
 * Settings picked in the selectors, or imported from templates, baselines or an uploaded JSON
 * file, flow through SetIntuneSelectedSetting or ProcessImportedSettings, and changes to dropdowns
 * or switches add or drop dependent settings taken from _dependentSettings. On submit,
 * PreparePolicy copies the dictionaries back into _profile.Settings before validation and save,
 * and the whole UI is built by hand in BuildRenderTree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.AgentlessProfiles;

/// <summary>
/// Routable, authorized page component that reads the profile id from the "id" query value and the
/// organization from "orgItemId", and keeps all edit state in private fields shared by its load,
/// edit, import and render methods.
/// </summary>
[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/devices/agentless-profiles/edit")]
public class Edit : IntuneSettingsBase
{
    #region Fields and Properties
    /// <summary>
    /// A setting value equal to this text, ignoring case, is replaced by the organization's tenant
    /// id whenever one was found at load; otherwise the text is kept as it is.
    /// </summary>
    private const string TenantIdPlaceholder = "[TenantId]";
    /// <summary>
    /// True while a profile save or apps save is running; the submit panels read it to decide which
    /// of their buttons shows a spinner.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// True while settings are imported from templates, a baseline or a file; it drives the page
    /// spinner and the loading state of the selector, import and process buttons.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Captured when the selector renders; the Select Settings button opens its dialog, and
    /// OnPlatformChanged reloads it. The templates selector below is used the same way.
    /// </summary>
    private IntuneSettingsSelector? _intuneSettingsSelector;
    private IntuneTemplatesSelector? _intuneTemplatesSelector;

    /// <summary>
    /// True only while OnInitializedAsync runs; while it is set, the category panels are replaced
    /// by a spinner.
    /// </summary>
    private bool _loadingSettings;
    /// <summary>
    /// Model of the settings form. Its Settings array is what gets saved, validated and exported,
    /// and PreparePolicy rebuilds it from the value dictionaries before each save.
    /// </summary>
    private IntuneAgentlessDeviceProfileUi? _profile;
    /// <summary>
    /// Captured submit panel of the settings tab; after a save, its IsSaveAndExitSubmit decides
    /// whether the page navigates back. _appsButtonsPanel plays the same role for the applications
    /// tab.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;
    private SubmitButtonsPanel? _appsButtonsPanel;
    /// <summary>
    /// Captured form reference so that HandleSubmit can run validation itself after PreparePolicy
    /// has filled the model.
    /// </summary>
    private EditForm? _editForm;
    /// <summary>
    /// Current values of the shown settings, keyed by SettingId: TextSettings holds text and
    /// dropdown values and ToggleSettings holds switch states. The controls index these
    /// dictionaries directly, so every shown setting needs an entry of the matching kind.
    /// </summary>
    private DeviceIntuneSettingsUi? _deviceIntuneSettings;
    /// <summary>
    /// Grouped view of _intuneCatalogSettings that the render code walks; it goes stale until it is
    /// rebuilt after each change to that list.
    /// </summary>
    private IGrouping<string, IntuneSettingUi>[] _intuneSettingsByCategory = [];
    /// <summary>
    /// Settings currently shown on the form. The code that adds to it checks the SettingId first,
    /// so each id is kept once.
    /// </summary>
    private List<IntuneSettingUi> _intuneCatalogSettings = new();
    /// <summary>
    /// Pool of settings that option choices can bring in or take out; OnSwitchValueChanged and
    /// OnDropdownValueChanged look up dependents here by SettingId.
    /// </summary>
    private List<IntuneSettingUi> _dependentSettings = new();

    /// <summary>
    /// A value of zero or less means a new profile. After the first save it takes the id returned
    /// by the server, which shows the Applications tab and makes later saves edits.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "id")]
    public int ProfileId { set; get; }

    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { set; get; }

    /// <summary>
    /// Supplied by an ancestor component; it runs the save actions and shows their start and
    /// success messages.
    /// </summary>
    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { set; get; } = null!;

    [Inject]
    private CommonJS CommonJs { set; get; } = null!;

    [Inject]
    private IDevicesController Controller { set; get; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { set; get; } = null!;

    [Inject]
    protected IApplicationsController ApplicationsController { set; get; } = null!;

    /// <summary>
    /// Dropdown labels longer than this are cut to their first 100 characters, for example a
    /// 130-character display name becomes its first 100.
    /// </summary>
    private const int DropdownMaxLength = 100;

    /// <summary>
    /// Bytes of the last file chosen in the uploader. They stay after processing, so the same file
    /// can be processed again.
    /// </summary>
    private byte[]? _fileData;

    private InputFileExt? _filesUpload;

    private bool _isExporting;

    /// <summary>
    /// Tenant id of the organization, fetched once at load; when it is null, the tenant placeholder
    /// values are left unchanged.
    /// </summary>
    private Guid? _tenantId;

    /// <summary>
    /// Apps assigned to the profile, loaded only when an existing profile is edited. It is the
    /// model of the applications form and is replaced whenever the apps list reports a change.
    /// </summary>
    private List<IntuneAppOrgUi>? _assignedApps;

    private TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.IntuneAppsList _appsList;

    /// <summary>
    /// Starts at Settings, the first TabType member, and is updated when the user switches tabs.
    /// </summary>
    private TabType _activeTab;
    #endregion Fields and Properties

    #region Event Methods
    /// <summary>
    /// Load order matters. The profile comes first, the tenant id must be known before
    /// ProcessDeviceIntuneSettings replaces placeholders, and the catalog and dependent lists must
    /// be final before RefreshSettings groups them.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        try
        {
            _loadingSettings = true;
            // An existing profile is fetched by id. A new one starts empty with Windows and Both,
            // tied to OrgItemId.
            _profile = ProfileId > 0 ? await Controller.GetIntuneAgentlessDeviceProfile(ProfileId) : new IntuneAgentlessDeviceProfileUi
            {
                Name = string.Empty,
                Settings = [],
                Platform = IntuneSettingsPlatformTypeUi.Windows,
                OwnershipType = IntuneDeviceOwnershipTypeUi.Both,
                OrgItemId = OrgItemId
            };
            // Stored profiles may lack platform or ownership. The defaults keep the later
            // Platform!.Value reads in the render code from failing on null.
            _profile.Platform ??= IntuneSettingsPlatformTypeUi.Windows;
            _profile.OwnershipType ??= IntuneDeviceOwnershipTypeUi.Both;


            _deviceIntuneSettings = new DeviceIntuneSettingsUi()
            {
                TextSettings = new Dictionary<string, string>(),
                ToggleSettings = new Dictionary<string, bool>(),
                SelectSettings = new Dictionary<string, int>(),
            };
            _tenantId = await OrganizationSharedController.GetOrganizationO365TenantId(OrgItemId);
            await ProcessDeviceIntuneSettings();

            // Passes the current value dictionaries and the platform to the server. The returned
            // list replaces _intuneCatalogSettings entirely, including the id-and-options entries
            // that ProcessDeviceIntuneSettings added.
            _intuneCatalogSettings = (await Controller.LoadTemplateIntuneCatalogSettings(_deviceIntuneSettings,
                _profile?.Platform ?? IntuneSettingsPlatformTypeUi.Windows)).ToList();

            if (_intuneCatalogSettings.Any())
            {
                // Dependents are fetched only when there is at least one shown setting, and the
                // result replaces _dependentSettings as a fresh list.
                var dependedSettings = await Controller.LoadDependentIntuneCatalogSettings(_intuneCatalogSettings
                    .Select(s => s.SettingId ?? string.Empty).ToArray());
                _dependentSettings = new List<IntuneSettingUi>(dependedSettings);
            }

            RefreshSettings();
            
            // Load assigned apps for profile if editing
            if (ProfileId > 0)
            {
                // Only an existing profile can have assigned apps, and the Applications tab is
                // rendered only in that case.
                _assignedApps = await ApplicationsController.GetOrgIntuneAppsByPolicyId(OrgItemId, ProfileId);
            }
        }
        catch (Exception e)
        {
            // Any failure in the steps above is shown as a toast, and the page stays up with
            // whatever state was loaded before the error.
            await ErrorHelper.ToastError(Js, e);
        }

        // Cleared outside the try, so the settings area leaves its spinner even after an error.
        _loadingSettings = false;
    }

    /// <summary>
    /// Moves the stored profile settings into the value dictionaries. Settings without an id are
    /// skipped. Each other setting gets its placeholder replaced, goes to ToggleSettings when its
    /// UxBehavior is "toggle" in any case, or to TextSettings otherwise, and then has its optional
    /// child settings synced by SetSettingChild.
    /// </summary>
    private async Task ProcessDeviceIntuneSettings()
    {
        if (_profile is null || _deviceIntuneSettings is null || _deviceIntuneSettings.TextSettings is null)
        {
            return;
        }

        var settings = _profile.Settings ?? Array.Empty<IntuneDeviceTemplateSettingUi>();
        foreach (var setting in settings)
        {
            if (string.IsNullOrEmpty(setting.SettingId))
            {
                continue;
            }

            // Only the id and options are copied here, which is enough for SetSettingChild's
            // lookups before the catalog list is reloaded.
            _intuneCatalogSettings.Add(new IntuneSettingUi
            {
                SettingId = setting.SettingId,
                Options = setting.Options
            });

            if (_tenantId.HasValue && !string.IsNullOrEmpty(setting.Value) && 
                setting.Value.Equals(TenantIdPlaceholder, StringComparison.InvariantCultureIgnoreCase))
            {
                setting.Value = _tenantId.Value.ToString();
            }

            if (!string.IsNullOrEmpty(setting.UxBehavior) &&
                    setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
            {
                await ProcessBoolValue(setting, setting.Value ?? string.Empty);
            }
            else
            {
                // Adds or overwrites the entry, so when two stored settings share an id the later
                // one's value wins.
                if (_deviceIntuneSettings.TextSettings.All(s => s.Key != setting.SettingId))
                {
                    _deviceIntuneSettings.TextSettings.Add(setting.SettingId, setting.Value ?? string.Empty);
                }
                else
                {
                    _deviceIntuneSettings.TextSettings[setting.SettingId] = setting.Value ?? string.Empty;
                }
            }

            // Runs after the value has been stored, so the child settings that SetSettingChild
            // adds or removes match the option just recorded.
            await SetSettingChild(setting.SettingId, setting.Options, setting.Value);
        }
    }

    /// <summary>
    /// Turns a stored string into a switch state and writes it to ToggleSettings under the
    /// setting's id. Empty ids are ignored, and an empty value is stored as false.
    /// </summary>
    private async Task ProcessBoolValue(IntuneDeviceTemplateSettingUi setting, string settingValue)
    {
        await Task.CompletedTask;
        if (string.IsNullOrEmpty(setting.SettingId) ||
            _deviceIntuneSettings is null || _deviceIntuneSettings.ToggleSettings is null)
        {
            return;
        }
        var value = false;
        // With options, the value is matched against the option ItemIds exactly (case-sensitive).
        // A matched option's OptionValue that parses as a bool, such as "true", decides the state.
        if (!string.IsNullOrEmpty(settingValue) && !string.IsNullOrEmpty(setting.Options))
        {
            var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
            if (options != null && options.Any())
            {
                var option = options.FirstOrDefault(d => !string.IsNullOrEmpty(d.ItemId) && d.ItemId.Equals(settingValue));
                if (option is not null)
                {
                    if (!string.IsNullOrEmpty(option.OptionValue?.Value) && bool.TryParse(option.OptionValue.Value, out var result))
                    {
                        value = result;
                    }
                    else
                    {
                        // Fallback rule: the value is true unless it ends in '0' or equals "False"
                        // ignoring case. For example "opt_1" gives true, while "opt_0" and "false"
                        // give false.
                        value = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
                    }
                }
                else
                {
                    value = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }
        else if (!string.IsNullOrEmpty(settingValue))
        {
            // Without options, bool.TryParse accepts "true" or "False" in any case. Anything else
            // uses the same fallback, so "0" gives false and "1" gives true.
            if (bool.TryParse(settingValue, out var isParsed))
            {
                value = isParsed;
            }
            else
            {
                value = settingValue.Last() != '0' && !settingValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase);
            }
        }
        // Adds or overwrites the entry, so a later value for the same id replaces an earlier one.
        if (_deviceIntuneSettings.ToggleSettings.All(s => s.Key != setting.SettingId))
        {
            _deviceIntuneSettings.ToggleSettings.Add(setting.SettingId, value);
        }
        else
        {
            _deviceIntuneSettings.ToggleSettings[setting.SettingId] = value;
        }
    }

    /// <summary>
    /// Steps run in order: copy the dictionaries into the model, run form validation, check the
    /// settings for compatibility on the server, then save in the background. Returning at a failed
    /// validation leaves _isUpdating untouched because it has not been set yet.
    /// </summary>
    private async Task HandleSubmit(EditContext context)
    {
        if (_editForm is null || _profile is null)
        {
            return;
        }

        try
        {
            PreparePolicy();
            var isValid = await _editForm.Validate();
            if (!isValid)
            {
                return;
            }
            
            _isUpdating = true;

            var settingsValidation = await Controller.ValidateIntunePolicySettings(_profile.Settings ?? Array.Empty<IntuneDeviceTemplateSettingUi>());
            if (!settingsValidation.IsValid)
            {
                // The warning names the conflicting setting and value, then lists the incompatible
                // settings quoted and comma-separated, for example "A", "B". It returns without
                // saving.
                await JsHelper.ToastWarning(Js, string.Format(LocalizationHelper.Localize<Edit>(this, "Message.NotCompatible"),
                    settingsValidation.SettingName, settingsValidation.SettingValue,
                    string.Join(", ", settingsValidation.NotCompatibleSettings?.Select(s => $"\"{s}\"") ?? Array.Empty<string>())));
                _isUpdating = false;
                StateHasChanged();
                return;
            }
            await BackgroundActions.RunActionAsync(async () =>
                {
                    // The saved id is written back to both ProfileId and the model, so the next
                    // submit edits the same profile instead of adding another one.
                    var profileId = await Controller.SetIntuneAgentlessDeviceProfile(_profile ?? new IntuneAgentlessDeviceProfileUi());
                    ProfileId = profileId;
                    if (_profile != null)
                    {
                        _profile.Id = ProfileId;
                    }
                },
                ProfileId > 0
                    ? LocalizationHelper.Localize<Edit>(this, "Init.Edit")
                    : LocalizationHelper.Localize<Edit>(this, "Init.Add"),
                ProfileId > 0
                    ? LocalizationHelper.Localize<Edit>(this, "Success.Edit")
                    : LocalizationHelper.Localize<Edit>(this, "Success.Add"));
            // Navigates back only when the Save and Exit button was used; a plain Save stays on
            // the page.
            if (_buttonsPanel!.IsSaveAndExitSubmit)
            {
                RedirectBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reset after both success and a toasted error, so the save buttons stop spinning either
        // way.
        _isUpdating = false;
    }

    /// <summary>
    /// Saves the assigned app ids for the current profile. It is reachable only from the
    /// Applications tab, which exists only for a saved profile, so it always uses the Edit
    /// messages.
    /// </summary>
    private async Task SaveApps()
    {
        try
        {

            _isUpdating = true;
            // A null app list is sent as an empty list of ids.
            var appIds = _assignedApps?.Select(a => a.Id).ToList() ?? new List<int>();

            await BackgroundActions.RunActionAsync(async () =>
                {
                    await ApplicationsController.SaveIntuneAppsForPolicy(OrgItemId, ProfileId, appIds);
                },
                LocalizationHelper.Localize<Edit>(this, "Init.Edit"),
                LocalizationHelper.Localize<Edit>(this, "Success.Edit"));

            if (_appsButtonsPanel!.IsSaveAndExitSubmit)
            {
                RedirectBack();
                return;
            }
            // When the user stays on the page, the list reloads the app statuses after the save.
            if (_appsList is not null)
            {
                await _appsList
                .ReloadStatuses();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isUpdating = false;
    }
    #endregion Event Methods

    #region Methods
    /// <summary>
    /// Rebuilds _profile.Settings from scratch: text values first, then toggle values as "True" or
    /// "False". Because the array is emptied first, a key present in both dictionaries ends up with
    /// its toggle value. SelectSettings is not copied.
    /// </summary>
    private void PreparePolicy()
    {
        _profile ??= new IntuneAgentlessDeviceProfileUi();
        _profile.Settings = Array.Empty<IntuneDeviceTemplateSettingUi>();
        if (_deviceIntuneSettings is null)
        {
            return;
        }

        foreach (var setting in _deviceIntuneSettings.TextSettings ?? new Dictionary<string, string>())
        {
            SetTemplateSettings(setting.Key, setting.Value ?? string.Empty);
        }

        foreach (var setting in _deviceIntuneSettings.ToggleSettings ?? new Dictionary<string, bool>())
        {
            SetTemplateSettings(setting.Key, setting.Value.ToString());
        }
    }

    /// <summary>
    /// Sorts by SettingId before grouping. GroupBy keeps the order of first appearance, so
    /// categories appear in the order of their lowest setting id and each category lists its
    /// settings by id.
    /// </summary>
    private void RefreshSettings()
    {
        _intuneSettingsByCategory = _intuneCatalogSettings
            .OrderBy(s => s.SettingId).GroupBy(s => s.Category).ToArray();
    }

    /// <summary>
    /// Updates the value of an existing entry with this id. Otherwise it appends a new entry whose
    /// display name, options and catalog id come from the matching shown setting, or are empty and
    /// 0 when there is none. Each append builds a new array.
    /// </summary>
    private void SetTemplateSettings(string settingId, string value)
    {
        var setting = _profile?.Settings?.FirstOrDefault(s => !string.IsNullOrEmpty(s.SettingId) && s.SettingId == settingId);
        if (setting is not null)
        {
            setting.Value = value;
            return;
        }
        var catalogSetting = _intuneCatalogSettings.FirstOrDefault(s => !string.IsNullOrEmpty(s.SettingId) && s.SettingId == settingId);
        _profile.Settings = _profile?.Settings?.Append(new IntuneDeviceTemplateSettingUi
        {
            SettingId = settingId,
            Value = value,
            TemplateId = _profile.Id,
            DisplayName = catalogSetting?.DisplayName ?? string.Empty,
            Options = catalogSetting?.Options ?? string.Empty,
            SettingCatalogId = catalogSetting?.Id ?? 0
        }).ToArray();
    }

    private void RedirectBack()
    {
        // Goes back to the organization's agentless profiles list.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AgentlessDevicesProfiles, orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Reloads the profile, or creates a new one with the same defaults as OnInitializedAsync. It
    /// does not touch the value dictionaries or the catalog lists.
    /// </summary>
    protected async Task LoadModel()
    {
        _profile = ProfileId > 0
            ? await Controller.GetIntuneAgentlessDeviceProfile(ProfileId)
            : new IntuneAgentlessDeviceProfileUi
            {
                Name = string.Empty,
                Settings = [],
                OrgItemId = OrgItemId,
                Platform = IntuneSettingsPlatformTypeUi.Windows,
                OwnershipType = IntuneDeviceOwnershipTypeUi.Both,
            };
    }
    #endregion Methods
    #region Private Methods
    /// <summary>
    /// A deleted setting is shown in red even if it is also deprecated; a deprecated one is shown
    /// with the warning color.
    /// </summary>
    private string GetItemClass(IntuneSettingUi setting)
    {
        if (setting.Deleted)
        {
            return "text-danger";
        }
        if (setting.MarkedAsDeprecated)
        {
            return "text-warning";
        }
        return string.Empty;
    }

    /// <summary>
    /// Shown settings are tied to a platform, so a change clears the profile settings, all three
    /// dictionaries and both catalog views, then reloads both selectors. The platform dropdown is
    /// disabled for saved profiles, so only a new profile reaches this.
    /// </summary>
    private async Task OnPlatformChanged(IntuneSettingsPlatformTypeUi? platform)
    {
        _profile ??= new IntuneAgentlessDeviceProfileUi
        {
            Name = string.Empty,
            Settings = []
        };
        _profile.Platform = platform;
        _profile.Settings = [];
        if (_deviceIntuneSettings is not null)
        {
            _deviceIntuneSettings.TextSettings = new Dictionary<string, string>();
            _deviceIntuneSettings.ToggleSettings = new Dictionary<string, bool>();
            _deviceIntuneSettings.SelectSettings = new Dictionary<string, int>();
        }

        _intuneSettingsByCategory = Array.Empty<IGrouping<string, IntuneSettingUi>>();
        _intuneCatalogSettings = new List<IntuneSettingUi>();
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

    private void RemoveItem(IntuneSettingUi setting)
    {
        // Keeps only settings with a non-empty id different from the removed one, so entries
        // without an id are dropped as well.
        _intuneCatalogSettings = _intuneCatalogSettings
            .Where(s => !string.IsNullOrEmpty(s.SettingId) && !s.SettingId.Equals(setting.SettingId)).ToList();
        RefreshSettings();
        if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId))
        {
            return;
        }

        // Removes the value from both dictionaries, since the same id may be in either.
        // _profile.Settings is left alone because PreparePolicy rebuilds it on submit.
        if (_deviceIntuneSettings.ToggleSettings is not null &&
            _deviceIntuneSettings.ToggleSettings.Any(s => s.Key == setting.SettingId))
        {
            _deviceIntuneSettings.ToggleSettings.Remove(setting.SettingId);
        }

        if (_deviceIntuneSettings.TextSettings is not null &&
            _deviceIntuneSettings.TextSettings.Any(s => s.Key == setting.SettingId))
        {
            _deviceIntuneSettings.TextSettings.Remove(setting.SettingId);
        }
        
        StateHasChanged();
    }
    
    /// <summary>
    /// Turns an options JSON array into dropdown items keyed by ItemId. Null or empty text, or an
    /// empty array, gives no items.
    /// </summary>
    private IEnumerable<DropdownItem<string>> GetDropdownItems(string? options)
    {
        if (string.IsNullOrEmpty(options))
        {
            return [];
        }
        var deserialized = JsonConvert.DeserializeObject<IntuneOptionUi[]>(options);
        if (deserialized is null || !deserialized.Any())
        {
            return [];
        }

        return deserialized.Select(o => new DropdownItem<string>
        {
            Key = o.ItemId ?? string.Empty,
            Label = string.IsNullOrEmpty(o.DisplayName) || o.DisplayName.Length <= DropdownMaxLength
                ? o.DisplayName ?? string.Empty
                : o.DisplayName.Substring(0, DropdownMaxLength)
        });
    }
    
    /// <summary>
    /// An empty selection is ignored. Otherwise the chosen template ids and the platform are sent
    /// to the server, and the returned settings are merged like any other import.
    /// </summary>
    private async Task OnIntuneTemplatesSelected(IntuneDeviceTemplateUi[] templates)
    {
        if (!templates.Any())
        {
            return;
        }

        try
        {
            _isLoading = true;
            var settings = await Controller.LoadIntuneCatalogSettingsFromTemplates(
                templates.Select(t => t.Id).ToArray(),
                _profile?.Platform ?? IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(settings);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isLoading = false;
    }

    /// <summary>
    /// Dependents of the picked settings are fetched first. Each pick is then added with a starting
    /// value, while settings already shown keep their current value.
    /// </summary>
    private async Task OnIntuneSettingsSelected(IntuneSettingUi[] selectedSettings)
    {
        await Task.CompletedTask;
        if (_deviceIntuneSettings is null)
        {
            return;
        }

        if (selectedSettings.Any())
        {
            await SetDependentSettings(selectedSettings.Select(s => s.SettingId ?? string.Empty).ToArray());
        }

        foreach (var setting in selectedSettings)
        {
            SetIntuneSelectedSetting(setting);
        }

        RefreshSettings();
        StateHasChanged();
    }

    /// <summary>
    /// Merges imported settings shared by the template, baseline and file imports. A setting
    /// already shown keeps its catalog entry, but its value is overwritten by the imported one,
    /// unlike SetIntuneSelectedSetting, which keeps an existing value.
    /// </summary>
    private async Task ProcessImportedSettings(ImportedIntuneSettingsUi importedSettings)
    {
        if (_deviceIntuneSettings is null)
        {
            _deviceIntuneSettings = new DeviceIntuneSettingsUi
            {
                TextSettings = new Dictionary<string, string>(),
                ToggleSettings = new Dictionary<string, bool>()
            };
        }

        _deviceIntuneSettings.TextSettings ??= new Dictionary<string, string>();
        _deviceIntuneSettings.ToggleSettings ??= new Dictionary<string, bool>();
        var settingsIds = new List<string>();
        foreach (var setting in importedSettings.Items ?? Array.Empty<ImportedItemUi>())
        {
            if (setting.Setting is null || string.IsNullOrEmpty(setting.Setting.SettingId) ||
                string.IsNullOrEmpty(setting.Setting.SettingId))
            {
                continue;
            }

            if (_intuneCatalogSettings.Any(s => !string.IsNullOrEmpty(s.SettingId) &&
                    s.SettingId.Equals(setting.Setting.SettingId)) == false)
            {
                _intuneCatalogSettings.Add(setting.Setting);
            }

            settingsIds.Add(setting.Setting.SettingId);
            if (_tenantId.HasValue && !string.IsNullOrEmpty(setting.Value) && 
                    setting.Value.Equals(TenantIdPlaceholder, StringComparison.InvariantCultureIgnoreCase))
            {
                setting.Value = _tenantId.Value.ToString();
            }

            if (!string.IsNullOrEmpty(setting.Setting.UxBehavior) &&
                setting.Setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
            {
                // ProcessBoolValue needs an IntuneDeviceTemplateSettingUi, so a temporary one is
                // built from the imported setting's id, options and behavior.
                await ProcessBoolValue(new IntuneDeviceTemplateSettingUi
                {
                    SettingId = setting.Setting.SettingId,
                    Id = setting.Setting.Id,
                    Options = setting.Setting.Options,
                    UxBehavior = setting.Setting.UxBehavior,
                }, setting.Value ?? string.Empty);
            }
            else
            {
                if (_deviceIntuneSettings.TextSettings.All(s => s.Key != setting.Setting.SettingId))
                {
                    _deviceIntuneSettings.TextSettings.Add(setting.Setting.SettingId, setting.Value ?? string.Empty);
                }
                else
                {
                    _deviceIntuneSettings.TextSettings[setting.Setting.SettingId] = setting.Value ?? string.Empty;
                }
            }

            await SetSettingChild(setting.Setting.SettingId, setting.Setting.Options, setting.Value);
        }

        // Dependents for all imported ids are fetched in one call after the loop.
        if (settingsIds.Any())
        {
            await SetDependentSettings(settingsIds.ToArray());
        }

        RefreshSettings();
        StateHasChanged();
    }

    /// <summary>
    /// Appends the server's dependents for these ids, skipping any SettingId already in
    /// _dependentSettings.
    /// </summary>
    private async Task SetDependentSettings(string[] settingsIds)
    {
        var dependentSettings = (await Controller
                .LoadDependentIntuneCatalogSettings(settingsIds)).Where(s =>
            _dependentSettings.Any(d => !string.IsNullOrEmpty(d.SettingId) && d.SettingId.Equals(s.SettingId)) ==
            false);
        _dependentSettings.AddRange(dependentSettings);
    }

    private void OnFileDataChanged(byte[]? data)
    {
        _fileData = data;
    }

    /// <summary>
    /// The Process button stays disabled until the uploader has rendered and a non-empty file has
    /// been read.
    /// </summary>
    private bool IsProcessButtonDisabled()
    {
        if (_filesUpload is null)
        {
            return true;
        }
        return _fileData == null || _fileData.Length == 0;
    }

    /// <summary>
    /// Needs file bytes and both value dictionaries. The file is parsed on the server for the
    /// current platform, and the result is merged through ProcessImportedSettings.
    /// </summary>
    private async Task ProcessFile()
    {
        if (_fileData == null || _deviceIntuneSettings is null ||
                _deviceIntuneSettings.TextSettings is null || _deviceIntuneSettings.ToggleSettings is null)
        {
            return;
        }

        try
        {
            _isLoading = true;
            var settings = await Controller.LoadIntuneCatalogSettingsFromFile(_fileData,
                _profile?.Platform ?? IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(settings);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isLoading = false;
    }

    /// <summary>
    /// Loads the baseline template settings for the current platform and merges them like any other
    /// import; _isLoading is cleared even after an error.
    /// </summary>
    private async Task ImportBaselinePolicies()
    {
        try
        {
            _isLoading = true;
            var settings = await Controller.LoadIntuneCatalogSettingsFromBaselineTemplates(_profile?.Platform ?? IntuneSettingsPlatformTypeUi.Windows);
            await ProcessImportedSettings(settings);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isLoading = false;
    }

    /// <summary>
    /// After the user confirms, it clears the profile settings, the dictionaries and both catalog
    /// views. _dependentSettings is kept, and nothing is saved until the next submit.
    /// </summary>
    private async Task OnClearClicked()
    {
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Edit>(this, "Confirm.Clear")))
        {
            return;
        }

        _profile ??= new IntuneAgentlessDeviceProfileUi
        {
            Name = string.Empty,
            Settings = [],
            Platform = IntuneSettingsPlatformTypeUi.Windows,
            OwnershipType = IntuneDeviceOwnershipTypeUi.Both,
            OrgItemId = OrgItemId
        };
        _profile.Settings = Array.Empty<IntuneDeviceTemplateSettingUi>();
        if (_deviceIntuneSettings is not null)
        {
            _deviceIntuneSettings.TextSettings = new Dictionary<string, string>();
            _deviceIntuneSettings.ToggleSettings = new Dictionary<string, bool>();
            _deviceIntuneSettings.SelectSettings = new Dictionary<string, int>();
        }

        _intuneSettingsByCategory = Array.Empty<IGrouping<string, IntuneSettingUi>>();
        _intuneCatalogSettings = new List<IntuneSettingUi>();
        StateHasChanged();
    }

    /// <summary>
    /// Exports _profile.Settings as they stand for the current platform. Values edited since load
    /// or the last submit reach that array only through PreparePolicy. A file is offered only when
    /// the payload is non-empty.
    /// </summary>
    private async Task OnExportClicked()
    {
        try
        {
            _isExporting = true;
            var payload = await Controller.ExportIntuneDevicesPolicy(_profile?.Settings ?? Array.Empty<IntuneDeviceTemplateSettingUi>(),
                _profile?.Platform ?? IntuneSettingsPlatformTypeUi.Windows);
            if (payload.Any())
            {
                await CommonJs.SaveAs("exported.json", payload);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        _isExporting = false;
    }

    /// <summary>
    /// Adds a setting to the catalog list and gives it a starting value without replacing one that
    /// already exists. Toggles start as false. Other settings start with their first option's
    /// ItemId, or else with DefaultValue, or else with an empty string. A setting with no
    /// UxBehavior is given a text value like other non-toggle settings.
    /// </summary>
    private void SetIntuneSelectedSetting(IntuneSettingUi setting)
    {
        if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId))
        {
            return;
        }

        if (_intuneCatalogSettings.All(s => s.SettingId != setting.SettingId))
        {
            _intuneCatalogSettings.Add(setting);
        }

        if (!string.IsNullOrEmpty(setting.UxBehavior) &&
            setting.UxBehavior.Equals("toggle", StringComparison.InvariantCultureIgnoreCase))
        {
            // When ToggleSettings is null the null-conditional yields false, so no entry is added.
            if (_deviceIntuneSettings.ToggleSettings?.All(s => s.Key != setting.SettingId) ?? false)
            {
                _deviceIntuneSettings.ToggleSettings.Add(setting.SettingId, false);
            }

            return;
        }
        var value = string.Empty;
        if (!string.IsNullOrEmpty(setting.Options))
        {
            var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
            if (options != null && options.Any())
            {
                value = options.First().ItemId ?? string.Empty;
            }
        }
        if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(setting.DefaultValue))
        {
            value = setting.DefaultValue;
        }
        if (_deviceIntuneSettings.TextSettings?.All(s => s.Key != setting.SettingId) ?? false)
        {
            _deviceIntuneSettings.TextSettings.Add(setting.SettingId, value);
        }
    }

    /// <summary>
    /// Removes the setting from the shown list and then from ToggleSettings, or from TextSettings
    /// only when it is not a toggle. It does not regroup, so callers rebuild
    /// _intuneSettingsByCategory afterwards.
    /// </summary>
    private void RemoveIntuneSelectedSetting(string? settingId)
    {
        if (_deviceIntuneSettings is null || string.IsNullOrEmpty(settingId))
        {
            return;
        }

        if (_intuneCatalogSettings.Any(s => s.SettingId == settingId))
        {
            _intuneCatalogSettings = _intuneCatalogSettings.Where(s => s.SettingId != settingId).ToList();
        }

        if (_deviceIntuneSettings.ToggleSettings is not null &&
            _deviceIntuneSettings.ToggleSettings.Any(s => s.Key == settingId))
        {
            _deviceIntuneSettings.ToggleSettings.Remove(settingId);
            return;
        }

        if (_deviceIntuneSettings.TextSettings is not null &&
            _deviceIntuneSettings.TextSettings.Any(s => s.Key == settingId))
        {
            _deviceIntuneSettings.TextSettings.Remove(settingId);
        }
    }

    /// <summary>
    /// Stores the new switch state, then walks the setting's required option dependencies.
    /// Switching on adds each listed dependent found in _dependentSettings with a starting value,
    /// and switching off removes it. Dependents not in that pool are skipped.
    /// </summary>
    private async Task OnSwitchValueChanged(bool value, IntuneSettingUi setting)
    {
        await Task.CompletedTask;
        if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId) ||
            _deviceIntuneSettings.ToggleSettings is null)
        {
            return;
        }

        _deviceIntuneSettings.ToggleSettings[setting.SettingId] = value;
        if (setting.Dependencies is null)
        {
            return;
        }

        var dependencies = setting.Dependencies.Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy)).ToArray();
        if (!dependencies.Any())
        {
            return;
        }

        foreach (var dependency in dependencies)
        {
            if (!dependency.Required)
            {
                continue;
            }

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
                    RemoveIntuneSelectedSetting(dependencySetting.SettingId);
                }
            }
        }

        // Regroups without sorting, so settings here appear in list order rather than by id as
        // RefreshSettings would order them.
        _intuneSettingsByCategory = _intuneCatalogSettings.GroupBy(s => s.Category).ToArray();
        StateHasChanged();
    }
    
    /// <summary>
    /// Stores the chosen key, then shows each required dependent only when the chosen option is one
    /// it lists as DependentOn. For example, with options A and B and a dependent X that depends on
    /// B, choosing B adds X and choosing A removes it.
    /// </summary>
    private async Task OnDropdownValueChanged(string value, IntuneSettingUi setting)
    {
        await Task.CompletedTask;
        if (_deviceIntuneSettings is null || string.IsNullOrEmpty(setting.SettingId) ||
            _deviceIntuneSettings.TextSettings is null)
        {
            return;
        }

        _deviceIntuneSettings.TextSettings[setting.SettingId] = value;
        if (setting.Dependencies is null)
        {
            return;
        }

        var dependencies = setting.Dependencies.Where(d => d.IsOption && !string.IsNullOrEmpty(d.DependedOnBy)).ToArray();
        if (!dependencies.Any())
        {
            return;
        }

        foreach (var dependency in dependencies)
        {
            if (!dependency.Required)
            {
                continue;
            }

            var dependencySetting = _dependentSettings
                .FirstOrDefault(d => d.SettingId == dependency.DependedOnBy);
            if (dependencySetting is not null && dependencySetting.Dependencies is not null &&
                    !string.IsNullOrEmpty(setting.Options))
            {
                var options = JsonConvert.DeserializeObject<IntuneOptionUi[]>(setting.Options);
                if (options is not null)
                {
                    if (options.FirstOrDefault(d => dependencySetting.Dependencies is not null && 
                        d.ItemId == value &&
                        dependencySetting.Dependencies.Any(s => !string.IsNullOrEmpty(s.DependentOn) && s.DependentOn == d.ItemId)) !=
                        null)
                    {
                        SetIntuneSelectedSetting(dependencySetting);
                    }
                    else
                    {
                        RemoveIntuneSelectedSetting(dependencySetting.SettingId);
                    }
                }
            }
        }

        // Optional child settings are synced after the required dependents, using the newly chosen
        // value.
        await SetSettingChild(setting.SettingId, setting.Options, value);
        _intuneSettingsByCategory = _intuneCatalogSettings.GroupBy(s => s.Category).ToArray();
        StateHasChanged();
    }

    /// <summary>
    /// Syncs the optional (non-required) children of a setting with its selected option. The
    /// children are those returned by GetChildIntuneCatalogSettings and already held in either
    /// dictionary, and both dictionaries must exist because they are read directly. For example, if
    /// option A lists X and option B lists Y, value B removes X and adds Y.
    /// </summary>
    private async Task SetSettingChild(string? settingId, string? options, string? value)
    {
        if (string.IsNullOrEmpty(options))
        {
            return;
        }

        var deserialized = JsonConvert.DeserializeObject<IntuneOptionUi[]>(options) ?? [];
        if (!deserialized.Any())
        {
            return;
        }

        // When every option lists the same dependents, the choice changes nothing, so the server
        // is not asked for children.
        if (!ShouldCompareDepended(deserialized))
        {
            return;
        }

        var selected = GetSelectedOption(deserialized, value);
        if (string.IsNullOrEmpty(settingId))
        {
            return;
        }
        var childSettings = await Controller.GetChildIntuneCatalogSettings(settingId);
        if (!childSettings.Any())
        {
            return;
        }

        // Arrays are built before any removal, so removing entries from the dictionaries below
        // does not disturb these lists.
        var textSettingsMatching = _deviceIntuneSettings.TextSettings
            .Where(s => childSettings.Any(c => c.SettingId == s.Key)).ToArray();
        var toggleSettingsMatching = _deviceIntuneSettings.ToggleSettings
            .Where(s => childSettings.Any(c => c.SettingId == s.Key)).ToArray();
        var selectedValueDependends = selected.DependedOnBy?.Where(s => s.Required == false)
            .Select(s => s.SettingId).ToArray() ?? [];

        // selectedValueDependends is never null here, so this checks that the selected option has
        // no optional dependents. It then stops only if no option has any, otherwise it continues
        // so that stale children are removed.
        if (!selectedValueDependends?.Any() ?? false)
        {
            if (!deserialized.Any(d => d.DependedOnBy?.Any(s => s.Required == false) == true))
            {
                return;
            }
        }

        var toRemoveTextSettingsKeys = textSettingsMatching
            .Where(c => !string.IsNullOrEmpty(c.Key) && !selectedValueDependends!.Contains(c.Key));
        var toRemoveToggleSettingsKeys = toggleSettingsMatching
            .Where(c => !string.IsNullOrEmpty(c.Key) && !selectedValueDependends!.Contains(c.Key));
        // A child absent from both dictionaries lands in both add lists. The second
        // SetIntuneSelectedSetting call finds it already present and adds nothing.
        var toAddTextSettings = childSettings
            .Where(c => selectedValueDependends?.Contains(c.SettingId) == true && 
                        _deviceIntuneSettings.TextSettings.All(s => s.Key != c.SettingId)).ToArray();
        var toAddToggleSettings = childSettings
            .Where(c => selectedValueDependends?.Contains(c.SettingId) == true && 
                        _deviceIntuneSettings.ToggleSettings.All(s => s.Key != c.SettingId)).ToArray();
        foreach (var setting in toRemoveTextSettingsKeys)
        {
            RemoveIntuneSelectedSetting(setting.Key);
        }

        foreach (var setting in toRemoveToggleSettingsKeys)
        {
            RemoveIntuneSelectedSetting(setting.Key);
        }

        foreach (var setting in toAddTextSettings)
        {
            SetIntuneSelectedSetting(setting);
        }

        foreach (var setting in toAddToggleSettings)
        {
            SetIntuneSelectedSetting(setting);
        }
    }

    /// <summary>
    /// Returns true when options differ in their DependedOnBy lists. Each option is compared with
    /// the first one, since prevOption is never reassigned, and a null list next to the first
    /// counts as a difference. A single option, or options with identical lists, gives false.
    /// </summary>
    private bool ShouldCompareDepended(IntuneOptionUi[] options)
    {
        if (options.All(d => d.DependedOnBy is null || d.DependedOnBy.Length == 0))
        {
            return false;
        }
        var prevOption = options.First();
        foreach (var option in options.Skip(1))
        {
            if (option.DependedOnBy is null || prevOption.DependedOnBy is null)
            {
                return true;
            }

            if (option.DependedOnBy.SequenceEqual(prevOption.DependedOnBy))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the option for a stored value by trying, in turn: a match on ItemId, DisplayName or
    /// OptionValue ignoring case; a number below the option count used as an index, for example "1"
    /// with three options picks the second; "true" or "false" matched to OptionValue "1" or "0".
    /// Otherwise it falls back to the first option, so options must be non-empty.
    /// </summary>
    private IntuneOptionUi GetSelectedOption(IntuneOptionUi[] options, string? value)
    {
        // First, try to match by ItemId, display name or option value
        var exactMatch = options.FirstOrDefault(o => 
            string.Equals(o.ItemId, value, StringComparison.CurrentCultureIgnoreCase) ||
            string.Equals(o.DisplayName, value, StringComparison.CurrentCultureIgnoreCase) ||
            (o.OptionValue != null && string.Equals(o.OptionValue.Value, value, StringComparison.CurrentCultureIgnoreCase)));
        
        if (exactMatch != null)
        {
            return exactMatch;
        }

        // Try numeric index
        if (int.TryParse(value, out var number) && options.Length > number)
        {
            return options[number];
        }

        // Finally, boolean value
        if (bool.TryParse(value, out var boolValue))
        {
            var matchByBool = options.FirstOrDefault(o => 
                o.OptionValue != null && 
                string.Equals(o.OptionValue.Value, boolValue ? "1" : "0", StringComparison.CurrentCultureIgnoreCase));
            
            if (matchByBool != null)
            {
                return matchByBool;
            }
        }

        return options[0];
    }

    /// <summary>
    /// Wraps the page in the container with write access for this control, passing the import
    /// spinner flag.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_AgentlessDevicesProfilesEdit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_AgentlessDevicesProfilesEdit);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        // Shows a spinner until OnInitializedAsync has set both the profile and the value
        // dictionaries, which the controls below index without null checks.
        if (_deviceIntuneSettings is null || _profile is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Tabs<TabType>>(1);
        builder.AddComponentParameter(2, "RenderMode", TabsRenderMode.Lazy);
        builder.AddComponentParameter(3, "Class", "border border-top-0");
        builder.AddComponentParameter(4, "SelectedTabId", _activeTab);
        builder.AddComponentParameter(5, "SelectedTabIdChanged", EventCallback.Factory.Create<TabType>(this, value => _activeTab = value));
        builder.AddComponentParameter(6, "Items", (RenderFragment)RenderTabHeaders);
        builder.AddComponentParameter(7, "Content", (RenderFragment)RenderTabPanels);
        builder.CloseComponent();
    }

    /// <summary>
    /// The Applications tab header appears only for a saved profile, including right after the
    /// first save, because ProfileId is updated then.
    /// </summary>
    private void RenderTabHeaders(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Tab<TabType>>(0);
        builder.AddComponentParameter(1, "TabId", TabType.Settings);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Tab.Settings"))));
        builder.CloseComponent();
        if (ProfileId > 0)
        {
            builder.OpenComponent<Tab<TabType>>(3);
            builder.AddComponentParameter(4, "TabId", TabType.Applications);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Tab.Applications"))));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The settings panel hosts a form bound to _profile that submits through HandleSubmit. The
    /// applications panel hosts a form bound to _assignedApps that submits through SaveApps. Only
    /// the settings form is captured, since only HandleSubmit validates itself.
    /// </summary>
    private void RenderTabPanels(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabPanel<TabType>>(0);
        builder.AddComponentParameter(1, "TabId", TabType.Settings);
        builder.AddComponentParameter(2, "Class", "p-3");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<EditForm>(0);
            panel.AddComponentParameter(1, "Model", _profile);
            panel.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            panel.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderSettingsForm));
            panel.AddComponentReferenceCapture(4, reference => _editForm = (EditForm)reference);
            panel.CloseComponent();
        }));
        builder.CloseComponent();

        if (ProfileId > 0)
        {
            builder.OpenComponent<TabPanel<TabType>>(4);
            builder.AddComponentParameter(5, "TabId", TabType.Applications);
            builder.AddComponentParameter(6, "Class", "p-3");
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<EditForm>(0);
                panel.AddComponentParameter(1, "Model", _assignedApps);
                panel.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveApps));
                panel.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderApplicationsForm));
                panel.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Platform and ownership are locked for saved profiles. A platform change goes through
    /// OnPlatformChanged, which clears all settings, while an ownership change only updates the
    /// model.
    /// </summary>
    private void RenderSettingsForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<IntuneSettingsPlatformTypeUi?>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<IntuneSettingsPlatformTypeUi?>>)(() => _profile.Platform));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownEnum<IntuneSettingsPlatformTypeUi>>(0);
            editor.AddComponentParameter(1, "Disabled", ProfileId > 0);
            editor.AddComponentParameter(2, "Class", "d-block");
            editor.AddComponentParameter(3, "Value", _profile!.Platform);
            editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<IntuneSettingsPlatformTypeUi?>(this, OnPlatformChanged));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<IntuneDeviceOwnershipTypeUi?>>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<IntuneDeviceOwnershipTypeUi?>>)(() => _profile.OwnershipType));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<DropdownEnum<IntuneDeviceOwnershipTypeUi>>(0);
            editor.AddComponentParameter(1, "Disabled", ProfileId > 0);
            editor.AddComponentParameter(2, "Class", "d-block");
            editor.AddComponentParameter(3, "Value", _profile!.OwnershipType);
            editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<IntuneDeviceOwnershipTypeUi?>(this, value => _profile!.OwnershipType = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Button>(6);
        builder.AddComponentParameter(7, "Class", "mb-3");
        builder.AddComponentParameter(8, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => _intuneSettingsSelector!.OpenDialog()));
        builder.AddComponentParameter(10, "IsLoading", _isLoading);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.SelectSettings"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(12);
        builder.AddComponentParameter(13, "Class", "mb-3");
        builder.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, () => _intuneTemplatesSelector!.OpenDialog()));
        builder.AddComponentParameter(16, "IsLoading", _isLoading);
        builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.SelectTemplates"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(18);
        builder.AddComponentParameter(19, "Class", "mb-3");
        builder.AddComponentParameter(20, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, ImportBaselinePolicies));
        builder.AddComponentParameter(22, "IsLoading", _isLoading);
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.ImportBaselinePolicies"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(24);
        builder.AddComponentParameter(25, "Class", "mb-3");
        builder.AddComponentParameter(26, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, OnClearClicked));
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Clear"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(29);
        builder.AddComponentParameter(30, "Class", "mb-3");
        builder.AddComponentParameter(31, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, OnExportClicked));
        builder.AddComponentParameter(33, "IsLoading", _isExporting);
        builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Export"))));
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(35);
        builder.AddComponentParameter(36, "ThinLayout", true);
        builder.AddComponentParameter(37, "BodyClass", "w-card-body ml-auto mr-auto");
        builder.AddComponentParameter(38, "Header", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "File.Import"))));
        builder.AddComponentParameter(39, "Body", (RenderFragment)RenderFileImport);
        builder.CloseComponent();

        builder.OpenComponent<IntuneSettingsSelector>(40);
        // Reads Platform!.Value, which relies on the default filled in at load.
        builder.AddComponentParameter(41, "Platform", _profile!.Platform!.Value);
        builder.AddComponentParameter(42, "IntuneDeviceTemplateId", ProfileId);
        builder.AddComponentParameter(43, "AddSelectedClicked", EventCallback.Factory.Create<IntuneSettingUi[]>(this, OnIntuneSettingsSelected));
        builder.AddComponentReferenceCapture(44, reference => _intuneSettingsSelector = (IntuneSettingsSelector)reference);
        builder.CloseComponent();

        builder.OpenComponent<IntuneTemplatesSelector>(45);
        builder.AddComponentParameter(46, "Platform", _profile.Platform.Value);
        builder.AddComponentParameter(47, "CurrentTemplateId", (int?)ProfileId);
        builder.AddComponentParameter(48, "AddSelectedClicked", EventCallback.Factory.Create<IntuneDeviceTemplateUi[]>(this, OnIntuneTemplatesSelected));
        builder.AddComponentReferenceCapture(49, reference => _intuneTemplatesSelector = (IntuneTemplatesSelector)reference);
        builder.CloseComponent();

        // While initial loading runs, a spinner replaces the category panels; afterwards each
        // category gets one collapsed panel of setting controls.
        if (_loadingSettings)
        {
            builder.OpenComponent<Spinner>(50);
            builder.CloseComponent();
        }
        else
        {
            foreach (var category in _intuneSettingsByCategory)
            {
                builder.OpenComponent<CollapsedPanel>(51);
                builder.AddComponentParameter(52, "ThinLayout", true);
                builder.AddComponentParameter(53, "BodyClass", "w-card-body ml-auto mr-auto");
                builder.AddComponentParameter(54, "Collapsed", true);
                builder.AddComponentParameter(55, "Header", GetHeader(category));
                builder.AddComponentParameter(56, "Body", (RenderFragment)(body =>
                {
                    foreach (var fragment in GetSettingsControls(category.ToArray()))
                    {
                        body.AddContent(0, fragment);
                    }
                }));
                builder.CloseComponent();
            }
        }

        builder.OpenComponent<SubmitButtonsPanel>(57);
        builder.AddComponentParameter(58, "ShowSaveButton", true);
        builder.AddComponentParameter(59, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(60, "ShowSaveAndExitButton", true);
        // _buttonsPanel is read only when _isUpdating is true, which happens after a submit, when
        // the panel reference has already been captured. The flag decides whether the Save and
        // Exit button or the Save button spins.
        builder.AddComponentParameter(61, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(62, "IsSaveLoading", _isUpdating && !_buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(63, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.AddComponentParameter(64, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentReferenceCapture(65, reference => _buttonsPanel = (SubmitButtonsPanel)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Accepts .json files. The Process button's disabled state is evaluated on each render, so it
    /// turns on once bytes have arrived.
    /// </summary>
    private void RenderFileImport(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "display-grid");
        builder.OpenComponent<InputFileExt>(2);
        builder.AddComponentParameter(3, "Accept", ".json");
        builder.AddComponentParameter(4, "FileDataChanged", EventCallback.Factory.Create<byte[]>(this, OnFileDataChanged));
        builder.AddComponentReferenceCapture(5, reference => _filesUpload = (InputFileExt)reference);
        builder.CloseComponent();
        builder.OpenComponent<Button>(6);
        builder.AddComponentParameter(7, "Disabled", IsProcessButtonDisabled());
        builder.AddComponentParameter(8, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, ProcessFile));
        builder.AddComponentParameter(10, "IsLoading", _isLoading);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Process"))));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderApplicationsForm(RenderTreeBuilder builder)
    {
        // The apps list reports changes through AssignedOrgAppsChanged into _assignedApps, and is
        // captured so that SaveApps can reload its statuses.
        builder.OpenComponent<IntuneAppsList>(0);
        builder.AddComponentParameter(1, "OrgItemId", (int?)OrgItemId);
        builder.AddComponentParameter(2, "ProfileId", (int?)ProfileId);
        builder.AddComponentParameter(3, "AssignedOrgApps", _assignedApps);
        builder.AddComponentParameter(4, "AssignedOrgAppsChanged", EventCallback.Factory.Create<List<IntuneAppOrgUi>>(this, value => _assignedApps = value));
        builder.AddComponentReferenceCapture(5, reference => _appsList = (IntuneAppsList)reference);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(6);
        builder.AddComponentParameter(7, "ShowSaveButton", true);
        builder.AddComponentParameter(8, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(9, "ShowCancelAndExitButton", true);
        // As on the settings tab, _appsButtonsPanel is dereferenced only after a save has started.
        builder.AddComponentParameter(10, "IsSaveAndExitLoading", _isUpdating && _appsButtonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(11, "IsSaveLoading", _isUpdating && !_appsButtonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(12, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.AddComponentParameter(13, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentReferenceCapture(14, reference => _appsButtonsPanel = (SubmitButtonsPanel)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the header text as the category name and total count, plus localized deleted and
    /// deprecated counts when they are non-zero. For example, five settings with one deleted give
    /// "Security (5), Deleted (1)". The header takes the color from GetHeaderClass.
    /// </summary>
    protected RenderFragment GetHeader(IGrouping<string, IntuneSettingUi> category)
    {
        var deletedCount = category.Count(c => c is not null && c.Deleted);
        var deprecatedCount = category.Count(c => c is not null && c.MarkedAsDeprecated);
        var headerText = $"{category.Key} ({category.Count()})";
        if (deletedCount != 0)
        {
            headerText = $"{headerText}, {LocalizationHelper.Localize<Edit>(this, "Deleted")} ({deletedCount})";
        }
        if (deprecatedCount != 0)
        {
            headerText = $"{headerText}, {LocalizationHelper.Localize<Edit>(this, "Deprecated")} ({deprecatedCount})";
        }
        var headerClass = GetHeaderClass(category);
        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", headerClass);
            builder.AddContent(2, headerText);
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Red if any setting in the category is deleted; otherwise the warning color if any is
    /// deprecated.
    /// </summary>
    private string GetHeaderClass(IGrouping<string, IntuneSettingUi> category)
    {
        if (category.Any(c => c is not null && c.Deleted))
        {
            return "text-danger";
        }
        if (category.Any(c => c is not null && c.MarkedAsDeprecated))
        {
            return "text-warning";
        }
        return string.Empty;
    }

    /// <summary>
    /// Groups settings by RootDefinitionId. A lone setting is rendered by itself. A group
    /// containing its root setting is rendered in one FormGroup: the root first, then members with
    /// a dependency whose ParentSettingId is the root, then the rest. A group without its root
    /// renders each member separately.
    /// </summary>
    protected List<RenderFragment> GetSettingsControls(IntuneSettingUi[] settings)
    {
        var profileSettingsGroup = settings.GroupBy(s => s.RootDefinitionId).ToArray();
        var fragments = new List<RenderFragment>();
        foreach (var group in profileSettingsGroup)
        {
            if (!group.Any())
            {
                continue;
            }
            if (group.Count() == 1)
            {
                fragments.Add(GetSettingControl(group.First() ?? new IntuneSettingUi()));
            }
            else
            {
                var parent = group.FirstOrDefault(s => s.SettingId == s.RootDefinitionId);

                if (parent is not null)
                {
                    var settingFragments = new List<RenderFragment> { GetSettingControl(parent) };
                    foreach (var item in group.Where(i => i.SettingId != i.RootDefinitionId &&
                    i.Dependencies is not null && i.Dependencies.Any(d => !string.IsNullOrEmpty(d.ParentSettingId) && 
                                                                          d.ParentSettingId == i.RootDefinitionId)))
                    {
                        settingFragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                    }
                    foreach (var item in group.Where(i => i.SettingId != i.RootDefinitionId &&
                    (i.Dependencies == null || !i.Dependencies.Any() || 
                    !i.Dependencies.Any(d => !string.IsNullOrEmpty(d.ParentSettingId) && 
                    d.ParentSettingId == i.RootDefinitionId))))
                    {
                        settingFragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                    }


                    fragments.Add(builder =>
                    {
                        builder.OpenComponent<FormGroup>(0);
                        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(groupBuilder =>
                        {
                            foreach (var fragment in settingFragments)
                            {
                                groupBuilder.AddContent(0, fragment);
                            }
                        }));
                        builder.CloseComponent();
                    });

                }
                else
                {
                    foreach (var item in group)
                    {
                        fragments.Add(GetSettingControl(item ?? new IntuneSettingUi()));
                    }
                }

            }
        }

        return fragments;
    }

    /// <summary>
    /// Chooses the control from UxBehavior: empty gives a text box, "largeTextBox" a five-row text
    /// area, "toggle" a switch, or an optional/mandatory switch when it has options. "dropdown", or
    /// "default" with options, gives a dropdown; anything else a text box. Each control reads its
    /// value with the dictionary indexer, so a missing entry throws.
    /// </summary>
    private RenderFragment GetSettingControl(IntuneSettingUi setting)
    {
        if (string.IsNullOrEmpty(setting.UxBehavior))
        {
            return builder =>
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "grid-with-remove");
                builder.OpenComponent<EditorWithLabel>(2);
                builder.AddComponentParameter(3, "Class", GetItemClass(setting));
                builder.AddComponentParameter(4, "Label", setting.DisplayName);
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(0);
                    editor.AddComponentParameter(1, "Value", _deviceIntuneSettings!.TextSettings![setting.SettingId!]);
                    editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this,
                        value => _deviceIntuneSettings!.TextSettings![setting.SettingId!] = value));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();
                builder.OpenComponent<LinkButton>(6);
                builder.AddComponentParameter(7, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
                builder.CloseComponent();
                builder.CloseElement();
            };
        }

        if (setting.UxBehavior.Equals("largeTextBox"))
        {
            return builder =>
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "grid-with-remove");
                builder.OpenComponent<EditorWithLabel>(2);
                builder.AddComponentParameter(3, "Class", GetItemClass(setting));
                builder.AddComponentParameter(4, "Label", setting.DisplayName);
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextAreaInput>(0);
                    editor.AddComponentParameter(1, "Rows", (int?)5);
                    editor.AddComponentParameter(2, "Value", _deviceIntuneSettings!.TextSettings![setting.SettingId!]);
                    editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this,
                        value => _deviceIntuneSettings!.TextSettings![setting.SettingId!] = value));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();
                builder.OpenComponent<LinkButton>(6);
                builder.AddComponentParameter(7, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
                builder.CloseComponent();
                builder.CloseElement();
            };
        }

        if (setting.UxBehavior.Equals("toggle"))
        {
            if (string.IsNullOrEmpty(setting.Options))
            {
                return builder =>
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "grid-with-remove");
                    builder.OpenComponent<FormGroup>(2);
                    builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<CheckBox>(0);
                        group.AddComponentParameter(1, "Class", GetItemClass(setting));
                        group.AddComponentParameter(2, "IsSwitch", true);
                        group.AddComponentParameter(3, "Checked", _deviceIntuneSettings!.ToggleSettings![setting.SettingId!]);
                        group.AddComponentParameter(4, "Label", setting.DisplayName);
                        group.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this,
                            value => OnSwitchValueChanged(value, setting)));
                        group.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.OpenComponent<LinkButton>(4);
                    builder.AddComponentParameter(5, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                    builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                    builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
                    builder.CloseComponent();
                    builder.CloseElement();
                };
            }

            return builder =>
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "grid-with-remove");
                builder.OpenComponent<FormGroup>(2);
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(0, "div");
                    group.AddAttribute(1, "class", GetItemClass(setting));
                    group.AddContent(2, setting.DisplayName);
                    group.CloseElement();
                    group.OpenComponent<OptionalMandatorySwitch>(3);
                    group.AddComponentParameter(4, "OptionalText", GetSwitchDisplayName(setting.Options, true));
                    group.AddComponentParameter(5, "MandatoryText", GetSwitchDisplayName(setting.Options, false));
                    group.AddComponentParameter(6, "Value", _deviceIntuneSettings!.ToggleSettings![setting.SettingId!]);
                    group.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this,
                        value => OnSwitchValueChanged(value, setting)));
                    group.CloseComponent();
                }));
                builder.CloseComponent();
                builder.OpenComponent<LinkButton>(4);
                builder.AddComponentParameter(5, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
                builder.CloseComponent();
                builder.CloseElement();
            };
        }

        // && binds tighter than ||, so "dropdown" alone qualifies, while "default" needs non-empty
        // options.
        if (setting.UxBehavior.Equals("dropdown") ||
            setting.UxBehavior.Equals("default") && !string.IsNullOrEmpty(setting.Options))
        {
            return builder =>
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "grid-with-remove");
                builder.OpenComponent<EditorWithLabel>(2);
                builder.AddComponentParameter(3, "Class", GetItemClass(setting));
                builder.AddComponentParameter(4, "Label", setting.DisplayName);
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<Dropdown<string>>(0);
                    editor.AddComponentParameter(1, "Class", "d-block w-100");
                    editor.AddComponentParameter(2, "SelectedKey", _deviceIntuneSettings!.TextSettings![setting.SettingId!]);
                    editor.AddComponentParameter(3, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this,
                        value => OnDropdownValueChanged(value, setting)));
                    editor.AddComponentParameter(4, "Items", GetDropdownItems(setting.Options));
                    editor.CloseComponent();
                }));
                builder.CloseComponent();
                builder.OpenComponent<LinkButton>(6);
                builder.AddComponentParameter(7, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
                builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
                builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
                builder.CloseComponent();
                builder.CloseElement();
            };
        }

        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "grid-with-remove");
            builder.OpenComponent<EditorWithLabel>(2);
            builder.AddComponentParameter(3, "Class", GetItemClass(setting));
            builder.AddComponentParameter(4, "Label", setting.DisplayName);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(0);
                editor.AddComponentParameter(1, "Value", _deviceIntuneSettings!.TextSettings![setting.SettingId!]);
                editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    value => _deviceIntuneSettings!.TextSettings![setting.SettingId!] = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<LinkButton>(6);
            builder.AddComponentParameter(7, "Visible", RemoveButtonVisible(setting, _intuneCatalogSettings));
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => RemoveItem(setting)));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Button.Remove"))));
            builder.CloseComponent();
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Tab identifiers; Settings is the first member, so it is the default value of _activeTab.
    /// </summary>
    enum TabType {
        Settings,
        Applications
    }
    #endregion Private Methods
}
