/*
 * Shows a device policy's application settings as a table and edits each application's extra
 * options in a modal dialog. Initialization first loads the Log Analytics workspace choices, then
 * uses reflection to find the properties of Settings whose ISetting type is Application. Those
 * properties become the table rows. The Enabled and allow-user-control checkboxes write straight
 * into Settings. The dialog instead edits a separate WinAgentSettingsUi copy, filled by
 * CopySettings when it opens and copied back on OK only when the validation script finds no
 * errors.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using static TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
using TextInputType = TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInputType;
using InputAutocomplete = TalleRex.Core.WebPortal.Components.FormControls.TextInput.Autocomplete;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class ManagedApplications : ComponentBase
{
    /// <summary>
    /// Each key is compared with the ISetting.Key of a row or of the current setting to choose its
    /// dialog editors. A key must equal the reported Key exactly, or that application gets no
    /// editors.
    /// </summary>
    private const string KeyTSPrintEnabled = "TSPrintEnabled";
    private const string KeyTSScanEnabled = "TSScanEnabled";
    private const string KeyMimecastForOutlookEnabled = "MimecastForOutlookEnabled";
    private const string KeySetupO365 = "SetupO365";
    private const string KeyPurviewInfoProtectionEnabled = "PurviewInfoProtectionEnabled";
    private const string KeyMicrosoftTeamsEnabled = "MicrosoftTeamsEnabled";
    private const string KeyGoogleChromeEnabled = "GoogleChromeEnabled";
    private const string KeyAcrobatReaderEnabled = "AcrobatReaderEnabled";
    private const string KeyPhishAlertOutlookPluginEnabled = "PhishAlertOutlookPluginEnabled";
    /// <summary>
    /// This key contains a space, so it must match the setting's Key including that space.
    /// </summary>
    private const string KeyScreenConnectIntegration = "ScreenConnect Integration";
    /// <summary>
    /// Through nameof this key is the property name LogAnalyticsUrl32, so the row whose Key equals
    /// that name gets the Log Analytics dialog.
    /// </summary>
    private const string KeyLogAnalyticsUrl32 = nameof(WinAgentSettingsUi.LogAnalyticsUrl32);

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is usable only after a render with a
    /// non-null Settings. OnSettingClick and SaveSettingsClick open and close the dialog through
    /// it.
    /// </summary>
    private ModalDialog _settingsModal = null!;

    /// <summary>
    /// Row whose settings button was clicked last. Its Key sets the dialog title and drives the
    /// switch in BuildSettingsDialogContent; it is null until the first click.
    /// </summary>
    private ISetting? _currentSetting;

    /// <summary>
    /// Working copy edited by the dialog, so closing it without OK leaves Settings unchanged.
    /// OnSettingClick creates it with every ISetting property instantiated and refills it from
    /// Settings on every open.
    /// </summary>
    private WinAgentSettingsUi? _cloneOfSettings;

    /// <summary>
    /// Null while initialization runs, which makes BuildRenderTree show the spinner instead of the
    /// table.
    /// </summary>
    private PropertyInfo[]? _applicationProperties;

    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Inject] public IInnerJS<ManagedApplications> JS { get; set; } = null!;

    [Parameter, EditorRequired]
    public WinAgentSettingsUi? Settings { get; set; }

    [Parameter, EditorRequired]
    public bool IsTopLevelPolicy { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter, EditorRequired]
    public int? OrgItemId { get; set; }

    /// <summary>
    /// Items for the workspace dropdown, starting with a None entry of value 0.
    /// </summary>
    private DropdownSelectorItem<int>[]? _logAnalyticsWorkspaces;

    /// <summary>
    /// Div wrapping the dialog editors; SaveSettingsClick passes it to the anySettingModalError
    /// script.
    /// </summary>
    private ElementReference? _validationContainer;

    /// <summary>
    /// Reads the value of each discovered property from Settings on every table data request, so
    /// rows show the live setting objects that the checkboxes change. Before discovery has run it
    /// returns an empty array.
    /// </summary>
    private async Task<ISetting[]> GetApplicationSettings()
    {
        if (_applicationProperties == null)
            return await Task.FromResult(Array.Empty<Setting<bool>>());

        // Discovery kept only properties whose value was a non-null ISetting, which is what the
        // null-forgiving operator relies on here.
        return _applicationProperties
            .Select(x => x.GetValue(Settings) as ISetting)
            .ToArray()!;
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();

            // The inner try keeps a workspace fetch failure from stopping property discovery. The
            // error is shown as a five-second toast, the table still loads, and
            // _logAnalyticsWorkspaces stays null in that case.
            try
            {
                await GetAzureLogAnalyticsWorkspaces();
            }
            catch (Exception err)
            {
                await JS.ToastError(err, timeoutMs: 5000);
            }

            // This runs after the workspace fetch. Until it is assigned, BuildRenderTree shows the
            // spinner. If base initialization throws, it stays null and the spinner keeps showing.
            _applicationProperties = Settings?
                .GetType()
                .GetProperties()
                .Where(x => (x.GetValue(Settings) as ISetting)?.Type == WinAgentSettingsKeyTypeUi.Application)
                .ToArray();
        }
        catch (Exception err)
        {
            await JS.ToastError(err, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Copies setting values between two WinAgentSettingsUi objects by reflection; it fills the
    /// dialog copy and also writes it back. It copies only the two use-existing flags and the Value
    /// of each ISetting property. Other members of a setting, such as AllowUserControl, keep what
    /// the target has. from must be non-null, and existing target setting objects are updated in
    /// place rather than replaced.
    /// </summary>
    private static void CopySettings(WinAgentSettingsUi? from, WinAgentSettingsUi to)
    {
        to.UseExistingPhishAlertOutlookPluginLicenseKey = from!.UseExistingPhishAlertOutlookPluginLicenseKey;
        to.UseExistingScreenConnectPassword = from.UseExistingScreenConnectPassword;

        var properties = typeof(WinAgentSettingsUi)
            .GetProperties()
            .Where(x => x.PropertyType.IsAssignableTo(typeof(ISetting)));

        // There are four cases, depending on which side holds a setting object; when both are null
        // nothing happens.
        foreach (var property in properties)
        {
            var fromValue = property.GetValue(from);
            var toValue = property.GetValue(to);
            if (fromValue != null && toValue != null)
            {
                // The Value property is looked up on the setting's runtime type, so Setting<bool>,
                // Setting<string> and Setting<int> all go through the same path.
                var propInfo = fromValue.GetType().GetProperty(nameof(Setting<bool>.Value))!;
                propInfo.SetValue(toValue, propInfo.GetValue(fromValue));
            }
            else if (fromValue == null && toValue != null)
            {
                // The source has no setting, so the target's Value is reset to the Value that a
                // newly constructed instance of the property type carries.
                var propInfo = toValue.GetType().GetProperty(nameof(Setting<bool>.Value))!;
                propInfo.SetValue(toValue, propInfo.GetValue(Activator.CreateInstance(property.PropertyType)));
            }
            else if (fromValue != null && toValue == null)
            {
                // The target lacks a setting object, so one is created but attached only when the
                // source Value is non-null and differs from a fresh instance's Value. Example: if
                // a fresh instance holds false, a source Value of true attaches a new setting
                // holding true, while a source Value of false leaves the target property null.
                var propInfo = fromValue.GetType().GetProperty(nameof(Setting<bool>.Value))!;
                var value = propInfo.GetValue(fromValue);
                toValue = Activator.CreateInstance(property.PropertyType);

                if (value != null && !value.Equals(propInfo.GetValue(toValue)))
                {
                    propInfo.SetValue(toValue, propInfo.GetValue(fromValue));
                    property.SetValue(to, toValue);
                }
            }
        }
    }

    /// <summary>
    /// Opens the dialog for one row; nothing happens while Settings is null.
    /// </summary>
    private async Task OnSettingClick(ISetting setting)
    {
        if (Settings == null)
        {
            return;
        }

        // The copy is built once, with every ISetting property given a new instance. Later
        // CopySettings calls into it therefore always find a target object and update it in place,
        // and never leave a property null.
        if (_cloneOfSettings == null)
        {
            _cloneOfSettings = new WinAgentSettingsUi();

            var properties = typeof(WinAgentSettingsUi)
                    .GetProperties()
                    .Where(x => x.PropertyType.IsAssignableTo(typeof(ISetting)));

            foreach (var property in properties)
            {
                property.SetValue(_cloneOfSettings, Activator.CreateInstance(property.PropertyType));
            }
        }

        // Refilling the copy on each open discards edits from a dialog that was closed without OK.
        CopySettings(Settings, _cloneOfSettings);
        // Set before opening so the dialog renders this row's title and editors.
        _currentSetting = setting;

        await _settingsModal.OpenDialog();
    }

    /// <summary>
    /// OK handler for the dialog. Because CloseOnOk is false, the dialog stays open unless this
    /// method reaches Close.
    /// </summary>
    private async Task SaveSettingsClick()
    {
        try
        {
            if (Settings == null)
            {
                return;
            }

            // The script inspects the captured editor container and returns true when it finds an
            // error. The method then returns with the dialog still open and Settings untouched.
            var validationErrors = await JS.InnerInvokeAsync<bool>("anySettingModalError", _validationContainer!);
            if (validationErrors)
            {
                return;
            }

            // Writes the dialog copy back into the live Settings objects, and only then closes the
            // dialog. An exception is shown as a toast and leaves the dialog open.
            CopySettings(_cloneOfSettings, Settings!);

            await _settingsModal.Close();
        }
        catch (Exception err)
        {
            await JS.ToastError(err, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Builds the workspace dropdown items. Top-level policies, and policies where
    /// IsLogAnalyticsPolicyEnabled returns false, get only the None entry.
    /// </summary>
    private async Task GetAzureLogAnalyticsWorkspaces()
    {
        var none = new[]
        {
            new DropdownSelectorItem<int>(0, this.Localize("None"))
        };
        if (!IsTopLevelPolicy && await DevicesController.IsLogAnalyticsPolicyEnabled())
        {
            // A null OrgItemId is sent as 0 by GetValueOrDefault.
            var options = await DevicesController.GetAzureLogAnalyticsWorkspaces(OrgItemId.GetValueOrDefault());
            // Union puts None first, then the fetched workspaces mapped from Id and Name, with a
            // null Name shown as an empty string. Union also drops any item equal to one it has
            // already taken.
            _logAnalyticsWorkspaces = none.Union(options
                .Select(o => new DropdownSelectorItem<int>(o.Id, o.Name ?? string.Empty)))
                .ToArray();
            return;
        }
        else
        {
            _logAnalyticsWorkspaces = none;
        }
    }

    /// <summary>
    /// While Settings is null nothing renders, not even the dialog; otherwise the spinner or the
    /// table is followed by the dialog. The fixed sequence numbers let the renderer match the same
    /// frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Settings == null)
        {
            return;
        }

        if (_applicationProperties == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<SimpleTable<ISetting>>(1);
            builder.AddComponentParameter(2, "ShowPager", false);
            builder.AddComponentParameter(3, "ShowInPanel", false);
            builder.AddComponentParameter(4, "ShowPageSize", false);
            builder.AddComponentParameter(5, "ShowColumnVisibility", false);
            // The table calls this delegate to fetch its rows, so each load reads the live setting
            // values.
            builder.AddComponentParameter(6, "Data", new Func<Task<ISetting[]>>(() => GetApplicationSettings()));
            builder.AddComponentParameter(7, "Columns", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        builder.OpenComponent<ModalDialog>(8);
        builder.AddComponentParameter(9, "ShowOkButton", true);
        builder.AddComponentParameter(10, "OnOkButtonClick", EventCallback.Factory.Create(this, new Func<Task>(SaveSettingsClick)));
        // The title is the localized Key of the last clicked row; before any click an empty key is
        // passed.
        builder.AddComponentParameter(11, "Title", this.Localize(_currentSetting?.Key ?? ""));
        // OK must not close the dialog by itself, so that SaveSettingsClick can keep it open when
        // validation fails.
        builder.AddComponentParameter(12, "CloseOnOk", false);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)BuildSettingsDialogContent);
        builder.AddComponentReferenceCapture(14, value => _settingsModal = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Defines the table columns. The allow-user-control column exists only for top-level policies,
    /// so sequence numbers 8 to 12 are skipped when it is left out.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ISetting>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<ISetting, object>>)(x => x.Key));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
        {
            // The row name is the localized setting Key.
            cell.AddContent(0, this.Localize(context.Key));
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ISetting>>(3);
        builder.AddComponentParameter(4, "Title", this.Localize("Enabled"));
        builder.AddComponentParameter(5, "Width", (int?)100);
        builder.AddComponentParameter(6, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
        {
            // Only boolean settings get an Enabled checkbox, and on a child policy only if the
            // setting is inheritable. On a child policy the checkbox is disabled when the parent
            // does not allow user control. Changes go straight to the setting object from
            // Settings, not to the dialog copy.
            if (context is Setting<bool> setting && (IsTopLevelPolicy || setting.IsInheritable))
            {
                cell.OpenComponent<CheckBox>(0);
                cell.AddComponentParameter(1, "Disabled", !IsTopLevelPolicy && !setting.ParentAllowUserControl);
                cell.AddComponentParameter(2, "Checked", setting.Value);
                cell.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => setting.Value = value));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();

        if (IsTopLevelPolicy)
        {
            builder.OpenComponent<SimpleColumn<ISetting>>(8);
            builder.AddComponentParameter(9, "Field", (Expression<Func<ISetting, object>>)(x => x.AllowUserControl));
            builder.AddComponentParameter(10, "Width", (int?)100);
            builder.AddComponentParameter(11, "Align", (ColumnAlign?)ColumnAlign.Center);
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
            {
                // Only inheritable settings show this checkbox, and its changes also go straight
                // to Settings.
                if (context.IsInheritable)
                {
                    cell.OpenComponent<CheckBox>(0);
                    cell.AddComponentParameter(1, "Checked", context.AllowUserControl);
                    cell.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => context.AllowUserControl = value));
                    cell.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleColumn<ISetting>>(13);
        builder.AddComponentParameter(14, "Width", (int?)50);
        builder.AddComponentParameter(15, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
        {
            // On top-level policies every row gets a settings button. On other policies only the
            // PhishAlert plug-in, ScreenConnect integration and Log Analytics rows do.
            if (IsTopLevelPolicy
                || context.Key == KeyPhishAlertOutlookPluginEnabled
                || context.Key == KeyScreenConnectIntegration
                || context.Key == KeyLogAnalyticsUrl32)
            {
                cell.OpenComponent<LinkButton>(0);
                cell.AddComponentParameter(1, "IconClass", "fas fa-cog");
                cell.AddComponentParameter(2, "Title", this.Localize("Settings"));
                // Passing the row lets OnSettingClick record it as the current setting.
                cell.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => OnSettingClick(context)));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the dialog body, chosen by the current setting's Key; a key that matches no case
    /// leaves an empty container.
    /// </summary>
    private void BuildSettingsDialogContent(RenderTreeBuilder builder)
    {
        // Before any click _currentSetting is null, so no case matches and the possibly null copy
        // is never dereferenced.
        var clone = _cloneOfSettings!;

        builder.OpenElement(0, "div");
        // Captures the container that SaveSettingsClick hands to the validation script.
        builder.AddElementReferenceCapture(1, value => _validationContainer = value);

        // Every editor below binds to the dialog copy, so changes reach Settings only through
        // SaveSettingsClick. Each case uses its own outer sequence numbers.
        switch (_currentSetting?.Key)
        {
            case KeyTSPrintEnabled:
                AddTextEditor(builder, 2, () => clone.TsPrinterUrl, clone.TsPrinterUrl);
                break;
            case KeyTSScanEnabled:
                AddTextEditor(builder, 3, () => clone.TsScanUrl, clone.TsScanUrl);
                break;
            case KeyMimecastForOutlookEnabled:
                AddTextEditor(builder, 4, () => clone.MimecastForOutlookUrl, clone.MimecastForOutlookUrl);
                AddTextEditor(builder, 5, () => clone.MimecastForOutlookUrlX64, clone.MimecastForOutlookUrlX64);
                break;
            case KeySetupO365:
                AddTextEditor(builder, 6, () => clone.SetupO365Url, clone.SetupO365Url);
                break;
            case KeyPurviewInfoProtectionEnabled:
                AddTextEditor(builder, 7, () => clone.PurviewInfoProtectionUrl, clone.PurviewInfoProtectionUrl);
                break;
            case KeyMicrosoftTeamsEnabled:
                AddTextEditor(builder, 8, () => clone.MicrosoftTeamsUrl, clone.MicrosoftTeamsUrl);
                AddTextEditor(builder, 9, () => clone.MicrosoftTeamsUrlX64, clone.MicrosoftTeamsUrlX64);
                break;
            case KeyGoogleChromeEnabled:
                AddTextEditor(builder, 10, () => clone.GoogleChromeUrl, clone.GoogleChromeUrl);
                break;
            case KeyAcrobatReaderEnabled:
                AddTextEditor(builder, 11, () => clone.AcrobatReaderUrl, clone.AcrobatReaderUrl);
                break;
            case KeyPhishAlertOutlookPluginEnabled:
                // Top-level policies edit the plug-in URL. Child policies instead set the license
                // key through a use-existing switch, with no disabled state.
                if (IsTopLevelPolicy)
                {
                    AddTextEditor(builder, 12, () => clone.PhishAlertOutlookPluginUrl, clone.PhishAlertOutlookPluginUrl);
                }
                else
                {
                    AddSecretEditor(builder, 13, () => clone.PhishAlertOutlookPluginLicenseKey, clone.PhishAlertOutlookPluginLicenseKey,
                        () => clone.UseExistingPhishAlertOutlookPluginLicenseKey,
                        value => clone.UseExistingPhishAlertOutlookPluginLicenseKey = value,
                        null);
                }
                break;
            case KeyScreenConnectIntegration:
                // The lock is read from the live Settings, not the copy. On a child policy whose
                // parent disallows user control, the ScreenConnect fields are disabled; on
                // top-level policies false is passed, so they stay editable.
                var screenConnectLocked = !IsTopLevelPolicy && !Settings!.ScreenConnectIntegration.ParentAllowUserControl;

                AddTextEditor(builder, 14, () => clone.ScreenConnectUrl, clone.ScreenConnectUrl, screenConnectLocked);

                if (IsTopLevelPolicy)
                {
                    // A region restarts sequence numbering, so the inner numbers 0 to 2 cannot
                    // clash with the outer ones.
                    builder.OpenRegion(15);
                    builder.OpenComponent<EditorWithLabelFor<Setting<bool>>>(0);
                    // Only top-level policies show the AllowUseCredentialsForPeers checkbox, and
                    // it writes into the copy.
                    builder.AddComponentParameter(1, "For", (Expression<Func<Setting<bool>>>)(() => clone.AllowUseCredentialsForPeers));
                    builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<CheckBox>(0);
                        editor.AddComponentParameter(1, "Checked", clone.AllowUseCredentialsForPeers.Value);
                        editor.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => clone.AllowUseCredentialsForPeers.Value = value));
                        editor.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseRegion();
                }

                AddTextEditor(builder, 16, () => clone.ScreenConnectUserName, clone.ScreenConnectUserName, screenConnectLocked);
                AddSecretEditor(builder, 17, () => clone.ScreenConnectPassword, clone.ScreenConnectPassword,
                    () => clone.UseExistingScreenConnectPassword,
                    value => clone.UseExistingScreenConnectPassword = value,
                    screenConnectLocked);
                break;
            case KeyLogAnalyticsUrl32:
                // Top-level policies edit five URL settings; child policies instead pick a
                // workspace id from the dropdown.
                if (IsTopLevelPolicy)
                {
                    AddTextEditor(builder, 18, () => clone.LogAnalyticsUrl32, clone.LogAnalyticsUrl32);
                    AddTextEditor(builder, 19, () => clone.LogAnalyticsUrl64, clone.LogAnalyticsUrl64);
                    AddTextEditor(builder, 20, () => clone.LogAnalyticsDependencyUrl, clone.LogAnalyticsDependencyUrl);
                    AddTextEditor(builder, 21, () => clone.LogAnalyticsRulesUrl, clone.LogAnalyticsRulesUrl);
                    AddTextEditor(builder, 22, () => clone.AzureMonitorUrl, clone.AzureMonitorUrl);
                }
                else
                {
                    builder.OpenRegion(23);
                    builder.OpenComponent<EditorWithLabelFor<Setting<int>>>(0);
                    builder.AddComponentParameter(1, "For", (Expression<Func<Setting<int>>>)(() => clone.LogAnalyticsWorkspaceId));
                    builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<DropdownSelector<int>>(0);
                        // Items come from GetAzureLogAnalyticsWorkspaces, so the value 0 selects
                        // the None entry. If the workspace load failed, this list is null.
                        editor.AddComponentParameter(1, "Items", (IReadOnlyList<DropdownSelectorItem<int>>?)_logAnalyticsWorkspaces);
                        editor.AddComponentParameter(2, "Class", "styled-as-input");
                        editor.AddComponentParameter(3, "ShowSearch", true);
                        editor.AddComponentParameter(4, "SelectedValue", clone.LogAnalyticsWorkspaceId.Value);
                        editor.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => clone.LogAnalyticsWorkspaceId.Value = value));
                        editor.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseRegion();
                }
                break;
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Adds one labeled text box in its own region at the given sequence, so callers only need
    /// distinct outer numbers. field supplies the label, and setting is the object the box reads
    /// and writes. A null disabled leaves out the parameter, so the input keeps its default.
    /// </summary>
    private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<Setting<string>>> field, Setting<string> setting, bool? disabled = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<Setting<string>>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            if (disabled.HasValue)
            {
                editor.AddComponentParameter(1, "Disabled", disabled.Value);
            }
            editor.AddComponentParameter(2, "Value", setting.Value);
            // Typing writes into the passed setting object, which in the dialog belongs to the
            // copy.
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => setting.Value = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Labeled secret editor made of a use-existing switch and a password box that shows only while
    /// the switch is off. useExisting is called on every render, so the box appears or disappears
    /// once useExistingChanged has changed the flag.
    /// </summary>
    private void AddSecretEditor(RenderTreeBuilder builder, int sequence, Expression<Func<Setting<string>>> field, Setting<string> setting,
        Func<bool> useExisting, Action<bool> useExistingChanged, bool? disabled)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<Setting<string>>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<CheckBox>(0);
            editor.AddComponentParameter(1, "IsSwitch", true);
            editor.AddComponentParameter(2, "Label", this.Localize("UseExisting"));
            if (disabled.HasValue)
            {
                editor.AddComponentParameter(3, "Disabled", disabled.Value);
            }
            editor.AddComponentParameter(4, "Checked", useExisting());
            editor.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, useExistingChanged));
            editor.CloseComponent();

            // While the existing secret is kept, no input is rendered, so the stored Value is
            // neither shown nor edited.
            if (!useExisting())
            {
                editor.OpenComponent<TextInput<string>>(6);
                editor.AddComponentParameter(7, "Type", TextInputType.Password);
                editor.AddComponentParameter(8, "Autocomplete", InputAutocomplete.NewPassword);
                if (disabled.HasValue)
                {
                    editor.AddComponentParameter(9, "Disabled", disabled.Value);
                }
                editor.AddComponentParameter(10, "Class", "mt-1");
                editor.AddComponentParameter(11, "Value", setting.Value);
                editor.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => setting.Value = value));
                editor.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
