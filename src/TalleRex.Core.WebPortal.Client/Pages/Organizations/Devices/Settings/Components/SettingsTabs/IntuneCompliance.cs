/*
 * Renders the Intune compliance tab of a device settings page and keeps its edits in the
 * IntuneCompliance setting of the bound WinAgentSettingsUi. On initialization it loads the
 * compliance profiles through the Intune controller and turns them into a template dropdown, while
 * OnParametersSet makes sure the setting has a non-null value before the render tree reads it. The
 * render tree passes that value to a nested IntuneComplianceEditor and captures a reference to it.
 * Applying a template, exporting and PopulateInfo all work through that captured editor, and
 * PopulateInfo copies the editor's prepared profile back into Settings when called from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class IntuneCompliance : ComponentBase
{
    /// <summary>
    /// True while the profile list loads, and passed to the export button's IsLoading.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Set by the reference capture when the editor renders, so it stays null until Settings is
    /// non-null and a render has happened; the methods that use it check for null first.
    /// </summary>
    private IntuneComplianceEditor? _complianceEditor;

    /// <summary>
    /// Holds a placeholder with key 0 followed by one item per loaded profile; an empty list means
    /// PopulateTemplates has not run yet.
    /// </summary>
    private List<DropdownItem<int>> _complianceTemplates = [];
    /// <summary>
    /// Key of the chosen dropdown item; 0 is the placeholder and keeps the apply button disabled.
    /// </summary>
    private int _selectedTemplate = 0;
    /// <summary>
    /// Profiles returned by the controller; ApplyTemplate looks them up by Id.
    /// </summary>
    private IntuneComplianceProfileUi[] _templates = [];

    [Parameter] public int TemplateId { get; set; }

    [Parameter] public WinAgentSettingsUi? Settings { get; set; }

    [Parameter] public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

    /// <summary>
    /// When true the setting table is shown and every control stays enabled; when false the
    /// controls follow ParentAllowUserControl.
    /// </summary>
    [Parameter] public bool IsTopLevelPolicy { get; set; }

    [Inject] IJSRuntime Js { get; set; } = null!;

    [Inject] CommonJS CommonJs { get; set; } = null!;

    [Inject] IIntuneController Controller { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Set before the await so that the render Blazor performs while the load is pending shows
        // the export button as loading.
        _isLoading = true;
        try
        {
            // PageIndex 0 with PageSize int.MaxValue asks for every profile in a single page.
            // Platforms is a one-element array holding the enum's default value.
            _templates = (await Controller.GetIntuneComplianceProfiles(new IntuneCompliantsPagedFilter
                {
                    Platforms = new IntuneCompliancePlatformTypeUi[1],

                    OrderBy = string.Empty,
                    FilterColumn = string.Empty,
                    FilterValue = string.Empty,
                    PageIndex = 0,
                    PageSize = int.MaxValue
                }
            )).Data;

            // Without settings there is nothing to build a dropdown for yet; OnParametersSet builds
            // it once Settings arrives. With settings it is rebuilt here, as OnParametersSet may
            // have built it during the load with the placeholder alone and builds it only once.
            if (Settings != null)
                PopulateTemplates();
        }
        catch (Exception e)
        {
            // On failure _templates keeps its empty start value, so the dropdown offers only the
            // placeholder.
            await ErrorHelper.ToastError(Js, e);
        }

        // Reset after the catch so the export button leaves its loading state on both success and
        // failure.
        _isLoading = false;
    }


    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        if (Settings == null) return;

        // A missing value is replaced with an empty template, so the render tree and the editor
        // can dereference Settings.IntuneCompliance.Value without null checks.
        if (Settings.IntuneCompliance.Value == null)
            Settings.IntuneCompliance.Value = new IntuneComplianceDeviceTemplateUi
            {
                Name = string.Empty, Platform = (IntuneSettingsPlatformTypeUi)0, Settings = []
            };

        // PopulateTemplates always adds the placeholder, so after the first call the count is at
        // least 1. Later parameter updates therefore keep the user's dropdown selection instead of
        // resetting it to 0.
        if (_complianceTemplates.Count == 0)
            PopulateTemplates();
    }

    public async Task PopulateInfo()
    {
        // The editor exists only after a render with non-null Settings; before that there is
        // nothing to read, and the current value is kept.
        if (Settings == null || _complianceEditor == null)
            return;

        try
        {
            // The as cast stores null when PrepareProfile returns another profile type, and a
            // later OnParametersSet then puts an empty template in its place. If PrepareProfile
            // throws, the old value stays.
            Settings.IntuneCompliance.Value = await _complianceEditor.PrepareProfile() as IntuneComplianceDeviceTemplateUi;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    #region init methods

    /// <summary>
    /// Data source for the single-row table. Awaiting the completed task only gives the method an
    /// async shape. The row is the IntuneCompliance setting object itself, so the table's switches
    /// edit it in place.
    /// </summary>
    private async Task<ISetting[]> GetBoolSettings()
    {
        await Task.CompletedTask;
        return Settings == null ? [] : [Settings.IntuneCompliance];
    }

    #endregion

    #region templates

    private void PopulateTemplates()
    {
        // The list is rebuilt from scratch. For example, profiles with Ids 5 and 9 give the items
        // [0 placeholder, 5, 9], and null names show as empty text.
        _complianceTemplates =
        [
            new DropdownItem<int>(0, LocalizationHelper.Localize<IntuneCompliance>(this, "SelectTemplate"))
        ];
        _complianceTemplates.AddRange(_templates.Select(t =>
            new DropdownItem<int>(t.Id, t.Name ?? string.Empty)));

        // Back to the placeholder, which disables the apply button until a real profile is picked.
        _selectedTemplate = 0;
    }

    private async Task ApplyTemplate()
    {
        // The placeholder key 0 matches nothing unless a profile has Id 0, in which case nothing
        // is applied.
        var selectedTemplate = _templates.FirstOrDefault(t => t.Id == _selectedTemplate);

        if (selectedTemplate != null && _complianceEditor != null)
        {
            // The editor replaces its content with the template, and the toast then names the
            // template that was loaded.
            await _complianceEditor.LoadTemplate(selectedTemplate);
            await JsHelper.ToastInfo(Js, LocalizationHelper.LocalizeFormat<IntuneCompliance>(this, "Info.Template", selectedTemplate.Name));
        }
    }

    private async Task ExportTemplate()
    {
        try
        {
            // If the editor has not been captured yet, the null-forgiving access throws inside the
            // try and ends as an error toast.
            var file = JsonConvert.SerializeObject(await _complianceEditor!.GetIntineComplianceExportInfo());

            // Any() on the JSON string checks for at least one character before the browser save
            // is started.
            if (file.Any())
                await CommonJs.SaveAs("exported.json", file);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    #endregion

    #region layout

    /// <summary>
    /// Sequence numbers are fixed literals per source position so that Blazor's diff can pair
    /// frames between renders. Gaps in the numbering are harmless, but new frames need numbers not
    /// already used here.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Until the parent supplies settings only a spinner is shown, so neither the editor nor
        // its reference exists yet.
        if (Settings == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // The table lists one row, the IntuneCompliance setting. It shows the setting's localized
        // key, an Enabled switch for Setting<bool> rows and an AllowUserControl switch for
        // inheritable rows.
        if (IsTopLevelPolicy)
        {
            builder.OpenComponent<SimpleTable<ISetting>>(1);
            builder.AddComponentParameter(2, "ShowPager", false);
            builder.AddComponentParameter(3, "ShowInPanel", false);
            builder.AddComponentParameter(4, "ShowPageSize", false);
            builder.AddComponentParameter(5, "ShowColumnVisibility", false);
            builder.AddComponentParameter(6, "Data", new Func<Task<ISetting[]>>(() => GetBoolSettings()));
            builder.AddAttribute(7, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<ISetting>>(8);
                columns.AddComponentParameter(9, "Field", (Expression<Func<ISetting, object>>)(x => x.Key));
                columns.AddComponentParameter(10, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
                {
                    cell.AddContent(11, LocalizationHelper.Localize<IntuneCompliance>(this, context.Key));
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<ISetting>>(13);
                columns.AddComponentParameter(14, "Title", LocalizationHelper.Localize<IntuneCompliance>(this, "Enabled"));
                columns.AddComponentParameter(15, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
                {
                    // Only a Setting<bool> row gets a switch; rows of other setting types leave
                    // the cell empty.
                    if (context is Setting<bool> setting)
                    {
                        cell.OpenComponent<CheckBox>(16);
                        cell.AddComponentParameter(17, "IsSwitch", true);
                        cell.AddComponentParameter(18, "Disabled", !IsTopLevelPolicy && !setting.ParentAllowUserControl);
                        cell.AddComponentParameter(19, "Checked", setting.Value);
                        cell.AddComponentParameter(20, "CheckedChanged",
                            EventCallback.Factory.Create<bool>(this, value => setting.Value = value));
                        cell.CloseComponent();
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<ISetting>>(22);
                columns.AddComponentParameter(23, "Field", (Expression<Func<ISetting, object>>)(x => x.AllowUserControl));
                columns.AddComponentParameter(24, "Visible", IsTopLevelPolicy);
                columns.AddComponentParameter(25, "ChildContent", (RenderFragment<ISetting>)(context => cell =>
                {
                    // Only settings marked inheritable get the AllowUserControl switch; other rows
                    // leave this cell empty.
                    if (context.IsInheritable)
                    {
                        cell.OpenComponent<CheckBox>(26);
                        cell.AddComponentParameter(27, "IsSwitch", true);
                        cell.AddComponentParameter(28, "Checked", context.AllowUserControl);
                        cell.AddComponentParameter(29, "CheckedChanged",
                            EventCallback.Factory.Create<bool>(this, value => context.AllowUserControl = value));
                        cell.CloseComponent();
                    }
                }));
                columns.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The toolbar shows on a top-level policy, or on a child policy whose parent allows user
        // control. Otherwise export and template selection are hidden.
        if (IsTopLevelPolicy || Settings.IntuneCompliance.ParentAllowUserControl)
        {
            builder.OpenComponent<Button>(30);
            builder.AddComponentParameter(31, "Class", "mb-4 mr-1");
            builder.AddComponentParameter(32, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, ExportTemplate));
            builder.AddComponentParameter(34, "IsLoading", _isLoading);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(36, LocalizationHelper.Localize<IntuneCompliance>(this, "Button.ExportTemplate"));
            }));
            builder.CloseComponent();

            builder.OpenComponent<Dropdown<int>>(38);
            builder.AddComponentParameter(39, "Class", "mr-1 mb-4");
            builder.AddComponentParameter(40, "Items", (IEnumerable<DropdownItem<int>>)_complianceTemplates);
            builder.AddComponentParameter(41, "SelectedKey", _selectedTemplate);
            builder.AddComponentParameter(42, "SelectedKeyChanged",
                EventCallback.Factory.Create<int>(this, value => _selectedTemplate = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(44);
            builder.AddComponentParameter(45, "IconClass", "fas fa-check");
            builder.AddComponentParameter(46, "Class", "mb-4");
            // Key 0 is the placeholder, so the button is enabled only once a real profile is
            // selected; keys below 0 also keep it disabled.
            builder.AddComponentParameter(47, "Disabled", _selectedTemplate < 1);
            builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, ApplyTemplate));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(50, LocalizationHelper.Localize<IntuneCompliance>(this, "Button.ApplyTemplate"));
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<FormGroup>(51);
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<CheckBoxFor<bool>>(53);
            group.AddComponentParameter(54, "IsSwitch", true);
            // On a child policy, these switches follow the parent's permission.
            group.AddComponentParameter(55, "Disabled", !IsTopLevelPolicy && !Settings.IntuneCompliance.ParentAllowUserControl);
            group.AddComponentParameter(56, "For",
                (Expression<Func<bool>>)(() => Settings.IntuneCompliance.Value.IntuneComplianceProfileEnabled));
            // Value and ValueChanged write straight into Settings.IntuneCompliance.Value, the same
            // object the editor receives as Profile.
            group.AddComponentParameter(57, "Value", Settings.IntuneCompliance.Value.IntuneComplianceProfileEnabled);
            group.AddComponentParameter(58, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => Settings.IntuneCompliance.Value.IntuneComplianceProfileEnabled = value));
            group.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(60);
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(group =>
        {
            group.OpenComponent<CheckBoxFor<bool>>(62);
            group.AddComponentParameter(63, "IsSwitch", true);
            group.AddComponentParameter(64, "Disabled", !IsTopLevelPolicy && !Settings.IntuneCompliance.ParentAllowUserControl);
            group.AddComponentParameter(65, "For",
                (Expression<Func<bool>>)(() => Settings.IntuneCompliance.Value.IntuneComplianceAssignmentEnabled));
            group.AddComponentParameter(66, "Value", Settings.IntuneCompliance.Value.IntuneComplianceAssignmentEnabled);
            group.AddComponentParameter(67, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => Settings.IntuneCompliance.Value.IntuneComplianceAssignmentEnabled = value));
            group.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<IntuneComplianceEditor>(69);
        // The editor gets the current value object, and PopulateInfo later replaces it with the
        // editor's prepared profile.
        builder.AddComponentParameter(70, "Profile", (IntuneComplianceProfileBaseUi?)Settings.IntuneCompliance.Value);
        // A top-level policy gives false. A child policy whose parent does not allow user control
        // gives true, and one whose parent allows it gives false.
        builder.AddComponentParameter(71, "EditorDisabled", !IsTopLevelPolicy && !Settings.IntuneCompliance.ParentAllowUserControl);
        // Platform selection is always locked in this tab.
        builder.AddComponentParameter(72, "PlatformSelectionDisabled", true);
        // The capture runs after rendering, so _complianceEditor is null during the first render
        // and is set for later method calls.
        builder.AddComponentReferenceCapture(73, value => _complianceEditor = (IntuneComplianceEditor)value);
        builder.CloseComponent();
    }

    #endregion
}
