/*
 * Edits one named settings group of a package, with both the package id and the settings name
 * taken from the query string. On startup the settings are loaded. The mode starts as OverrideHost
 * when the loaded record belongs to this package and as UseHost otherwise. The editor component is
 * found by turning the settings name into a type name under the Settings namespace, and it is
 * shown through a DynamicComponent. Changes flow between the page's PackageSettingModel and that
 * editor through ISettingsEditControl: BindSettings fills the editor, and SaveSettings writes its
 * values back before the model is sent to the package controller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;

[Authorize]

[Layout(typeof(MainLayout))]
[Route("/account/space-statistics/edit-settings")]
public class EditSettings : ComponentBase
{
    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected IPackageController PackageController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "settingsName")]
    public string SettingsName { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Captured during rendering; it is null until the DynamicComponent has rendered, and every use
    /// goes through a null-conditional access.
    /// </summary>
    private DynamicComponent _dcRef;
    /// <summary>
    /// Editor component type resolved from SettingsName; while null, no editor is rendered.
    /// </summary>
    private Type _controlType = null;
    /// <summary>
    /// Starts as UseHost and is replaced as soon as settings are loaded.
    /// </summary>
    private EditSettingsMode _editSettingsMode = EditSettingsMode.UseHost;
    /// <summary>
    /// While null, the page shows only a spinner; it stays null when SettingsName is empty.
    /// </summary>
    private PackageSettingModel _settings = null;
    /// <summary>
    /// Captured form reference, used by UpdateSettings to run validation before saving.
    /// </summary>
    private EditForm _form = null;
    private bool _isSaveButtonLoading = false;

    /// <summary>
    /// A load failure is shown as a toast rather than escaping initialization, so the page still
    /// renders, with the spinner.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await BindSettings();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, null, 5000);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The mode follows the package that owns the returned record: for PackageId 7, a record with
    /// PackageId 7 gives OverrideHost, while a record with PackageId 1 gives UseHost.
    /// </summary>
    private async Task BindSettings()
    {
        if (string.IsNullOrEmpty(SettingsName)) return;
        _settings = await PackageController.GetPackageSettings(PackageId, SettingsName);
        _editSettingsMode = _settings.PackageId == PackageId
            ? EditSettingsMode.OverrideHost
            : EditSettingsMode.UseHost;

        // With SettingsName "X", this builds
        // "TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Settings.X".
        var spaceSettingsNamespace = typeof(EditSettings).Namespace + ".Settings";
        var spaceSettingType = spaceSettingsNamespace + "." + SettingsName;

        // Type.GetType with a name that is not assembly-qualified only searches the calling
        // assembly and the core library; when that fails, TypeHelper is tried with the namespace
        // as well.
        _controlType = Type.GetType(spaceSettingType);
        if (_controlType == null)
        {
            _controlType = TypeHelper.GetTypeIgnoringCase(spaceSettingType, spaceSettingsNamespace);
        }

        // A re-render is requested so the DynamicComponent for the resolved type can be created
        // before the editor is bound.
        StateHasChanged();
        BindControlSettings();
    }

    private void BindControlSettings()
    {
        // Does nothing when the editor reference has not been captured yet or no settings are
        // loaded.
        ISettingsEditControl cSettingsEditControl = (ISettingsEditControl)_dcRef?.Instance;
        if (cSettingsEditControl != null && _settings != null)
        {
            // The second argument tells the editor whether this package overrides the host values.
            cSettingsEditControl.BindSettings(_settings, _editSettingsMode == EditSettingsMode.OverrideHost);
        }
    }

    private async Task UpdateSettings()
    {
        // Nothing is saved until settings exist and the form validates; the loading flag is only
        // set after these checks pass.
        if (_settings is null || !await _form.Validate()) return;
        _isSaveButtonLoading = true;
        try
        {
            // Only in OverrideHost mode is the model stamped with this package's id and filled
            // from the editor. In UseHost mode the loaded model is sent as it is.
            if (_editSettingsMode == EditSettingsMode.OverrideHost)
            {
                _settings.PackageId = PackageId;
                ((ISettingsEditControl)_dcRef?.Instance)?.SaveSettings(_settings);
            }

            await PackageController.UpdatePackageSettings(_settings);
            // Navigation happens only after a successful update; on failure the user stays on the
            // page with a toast.
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, null, 5000);
        }
        finally
        {
            // Cleared in every case so the save button does not stay in its loading state.
            _isSaveButtonLoading = false;
        }
    }

    private void RedirectBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: PackageId));
    }

    private async Task OnEditSettingsModeChanged(EditSettingsMode? mode)
    {
        var previousMode = _editSettingsMode;
        _editSettingsMode = mode.Value;
        // Switching to UseHost is saved at once: the model sent carries only the package id and
        // the settings name, and the settings are then reloaded.
        if (_editSettingsMode == EditSettingsMode.UseHost)
        {
            var model = new PackageSettingModel()
            {
                PackageId = PackageId,
                SettingsName = SettingsName
            };

            try
            {
                await PackageController.UpdatePackageSettings(model);
            }
            catch (Exception e)
            {
                // If that update fails, the previous mode is restored and the editor is not
                // rebound.
                _editSettingsMode = previousMode;
                await ErrorHelper.ToastError(Js, e, null, 5000);
                return;
            }

            try
            {
                await BindSettings();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
        }

        // Switching to OverrideHost makes no server call; it only rebinds the editor with the
        // override flag set.
        BindControlSettings();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceSettings_EditSettings);
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceSettings_EditSettings);
        builder.AddComponentParameter(3, "Access", Components.AuthAccessType.View);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // The form is built only after settings have loaded; until then the spinner below is
            // shown.
            if (_settings != null)
            {
                __builder2.OpenComponent<EditForm>(5);
                __builder2.AddComponentParameter(6, "Model", _settings);
                __builder2.AddComponentParameter(7, "ValidationType", FormValidationType.Tooltip);
                __builder2.AddComponentParameter(8, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateSettings));
                __builder2.AddComponentParameter(9, "ChildContent", (RenderFragment<EditContext>)(context => __builder3 =>
                {
                    if (_settings is null)
                    {
                        __builder3.OpenComponent<Spinner>(10);
                        __builder3.AddComponentParameter(11, "DisplayLabel", true);
                        __builder3.CloseComponent();
                    }
                    else
                    {
                        __builder3.OpenComponent<DropdownEnum<EditSettingsMode>>(12);
                        // The dropdown works on a nullable enum, so the current mode is cast to
                        // match its Value and ValueChanged types.
                        __builder3.AddComponentParameter(13, "Value", (EditSettingsMode?)_editSettingsMode);
                        __builder3.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<EditSettingsMode?>(this, OnEditSettingsModeChanged));
                        __builder3.AddComponentParameter(15, "Class", "mb-2");
                        __builder3.CloseComponent();

                        if (_controlType != null)
                        {
                            __builder3.OpenComponent<DynamicComponent>(16);
                            __builder3.AddComponentParameter(17, "Type", _controlType);
                            // The reference gives BindControlSettings and UpdateSettings access to
                            // the editor instance.
                            __builder3.AddComponentReferenceCapture(18, __value => { _dcRef = (DynamicComponent)__value; });
                            __builder3.CloseComponent();
                        }

                        __builder3.OpenComponent<SubmitButtonsPanel>(19);
                        __builder3.AddComponentParameter(20, "SaveButtonText", LocalizationHelper.Localize<EditSettings>(this, "Save"));
                        // Reflects the flag set by UpdateSettings while a save is in progress.
                        __builder3.AddComponentParameter(21, "IsSaveLoading", _isSaveButtonLoading);
                        __builder3.AddComponentParameter(22, "ShowCancelAndExitButton", true);
                        __builder3.AddComponentParameter(23, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                        __builder3.CloseComponent();
                    }
                }));
                // Keeps the form instance so UpdateSettings can call Validate on it.
                __builder2.AddComponentReferenceCapture(24, __value => { _form = (EditForm)__value; });
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<Spinner>(25);
                __builder2.AddComponentParameter(26, "DisplayLabel", true);
                __builder2.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
