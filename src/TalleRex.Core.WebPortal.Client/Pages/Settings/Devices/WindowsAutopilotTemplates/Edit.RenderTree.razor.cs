/*
 * Loads one Windows Autopilot template, picked by the "id" query value, into a hand-built edit
 * form and saves it back through DevicesController. OnInitializedAsync fetches the locale list and
 * the template into Model. BuildRenderTree wraps everything in PageContainerExt, and
 * BuildPageContent shows a spinner while loading and the EditForm afterwards. BuildFormContent
 * emits each field through AddEditor, AddTextEditor and AddRadioEditor, and it hides or disables
 * fields based on the current Model values on every render. HandleSubmit saves the Model and reads
 * the captured _buttonsPanel to decide whether to leave the page.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.WindowsAutopilotTemplates;

/// <summary>
/// Only authenticated users can reach this route. PageContainerExt also receives Write access for
/// the WindowsAutopilotTemplates_Edit control.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/windows-autopilot-templates/edit")]
public class Edit : WindowsAutopilotTemplateBase
{
    [Inject]
    private IStringLocalizer<Edit> Loc { get; set; }
    
    [Inject]
    private IconsService I { get; set; }

    /// <summary>
    /// Bound from the "id" query string entry and stays 0 when that entry is absent. The value is
    /// passed unchanged to GetWindowsAutopilotTemplate.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }
    
    /// <summary>
    /// Starts as an empty instance so the field expressions and render code have an object to read
    /// before loading finishes. It is replaced wholesale by the fetched template.
    /// </summary>
    private WindowsAutopilotTemplateUi Model { get; set; } = new();
    
    /// <summary>
    /// True while OnInitializedAsync runs. BuildPageContent then renders only the spinner, and the
    /// page container spinner is shown too.
    /// </summary>
    private bool _isInitialising;
    /// <summary>
    /// True only while HandleSubmit is saving. It turns on the container spinner and the loading
    /// state of both save buttons.
    /// </summary>
    private bool _isLoading;
    
    /// <summary>
    /// Filled by the reference capture in BuildFormContent, so it stays null until the form has
    /// rendered once.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;
    /// <summary>
    /// Null until OnInitializedAsync has built it from the locale list.
    /// </summary>
    private Select2Item[] LocaleItems { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Set before the first await so the first render already shows the spinner instead of a
        // form over the empty Model.
        _isInitialising = true;
        
        try
        {
            var locales = await DevicesController.GetWindowsAutopilotTemplateLocaleList();

            // The locale name becomes the display text and the code becomes the value, so
            // Model.Locale holds the code.
            LocaleItems = locales
                .Select(item => new Select2Item {Text = item.Name, Value = item.Code})
                .ToArray();

            var result = await DevicesController.GetWindowsAutopilotTemplate(null, Id);

            // When no template is returned, the user gets a warning toast and is sent to the index
            // page. The early return skips base.OnInitializedAsync, but the finally block still
            // clears the flag.
            if (result is null)
            {
                await JsHelper.ToastWarning(Js, Loc["NotFoundMessage"]);
                ReturnBack();
                return;
            }
            
            Model = result;
        }
        finally
        {
            // Runs even when a controller call throws. Those exceptions are not caught here,
            // unlike in HandleSubmit, so they propagate out of initialisation.
            _isInitialising = false;
        }
        
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// EditForm calls this only after validation succeeds. After a successful update it shows a
    /// success toast and leaves the page only for the save-and-exit button.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;

            await DevicesController.UpdateWindowsAutopilotTemplate(Model);
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);

            // The property pattern is false when the panel reference is still null, so the page
            // then stays open after saving.
            if (_buttonsPanel is { IsSaveAndExitSubmit: true })
            {
                ReturnBack();
            }
        }
        catch(Exception ex)
        {
            // Any failure is shown as a toast and the page stays open with the user's edits kept
            // in Model.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }
    
    /// <summary>
    /// Choosing pre-provisioning forces the dependent settings to fixed values, and
    /// BuildFormContent renders those fields disabled in that mode. Choosing any other mode leaves
    /// the current values untouched. DeploymentMode itself is written by the dropdown's
    /// SelectedKeyChanged callback.
    /// </summary>
    private void OnDeploymentModeSelected(DropdownItem<WindowsAutopilotTemplateDeploymentModeUi> selectedType)
    {
        if (selectedType.Key == WindowsAutopilotTemplateDeploymentModeUi.AutopilotForPreProvisioning)
        {
            Model.AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinTypeUi.AzureAdJoined;
            Model.HybridAzureADJoinSkipConnectivityCheck = WindowsAutopilotTemplateYesNoTypeUi.No;
            Model.ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.ShowPrivacySettings = WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.HideChangeAccountOptions = WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.UserAccountType = WindowsAutopilotTemplateUserAccountTypeUi.Standard;
            Model.PreprovisioningAllowed = WindowsAutopilotTemplateYesNoTypeUi.No;
        }
    }

    private void ReturnBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Index));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.WindowsAutopilotTemplates_Edit);
        // Either flag shows the spinner, so one spinner covers both loading and saving.
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading || _isInitialising);
        builder.AddComponentParameter(3, "AccessControl", Control.WindowsAutopilotTemplates_Edit);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // Returns before the form is built, so no editor reads Model or LocaleItems while they are
        // still loading.
        if (_isInitialising)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(2);
        builder.AddComponentParameter(3, "Model", Model);
        builder.AddComponentParameter(4, "OnValidSubmit",
            EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit));
        builder.AddAttribute(5, "ChildContent",
            (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Recomputed on each render, so changing the deployment mode re-enables or disables the
        // dependent fields straight away.
        var isPreProvisioning = Model.DeploymentMode == WindowsAutopilotTemplateDeploymentModeUi.AutopilotForPreProvisioning;

        AddTextEditor(builder, 0, () => Model.Name, Model.Name, value => Model.Name = value);

        AddEditor(builder, 1, () => Model.Description, content =>
        {
            content.OpenComponent<TextAreaInput>(0);
            content.AddComponentParameter(1, "Rows", (int?)3);
            content.AddComponentParameter(2, "Value", Model.Description);
            content.AddComponentParameter(3, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            content.CloseComponent();
        });

        // Passing null for disabled omits the Disabled parameter, so the Radio keeps its own
        // default.
        AddRadioEditor(builder, 2, () => Model.ConvertAllTargetedDevicesToAutopilot, YesNoTypesDictionary, null,
            Model.ConvertAllTargetedDevicesToAutopilot, value => Model.ConvertAllTargetedDevicesToAutopilot = value);

        AddEditor(builder, 3, () => Model.DeploymentMode, content =>
        {
            content.OpenComponent<FormGroup>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Dropdown<WindowsAutopilotTemplateDeploymentModeUi>>(0);
                group.AddComponentParameter(1, "Items",
                    (IEnumerable<DropdownItem<WindowsAutopilotTemplateDeploymentModeUi>>)DeploymentModeDropdownItems);
                group.AddComponentParameter(2, "OnItemSelected",
                    EventCallback.Factory.Create<DropdownItem<WindowsAutopilotTemplateDeploymentModeUi>>(this, OnDeploymentModeSelected));
                group.AddComponentParameter(3, "SelectedKey", Model.DeploymentMode);
                group.AddComponentParameter(4, "SelectedKeyChanged",
                    EventCallback.Factory.Create<WindowsAutopilotTemplateDeploymentModeUi>(this, value => Model.DeploymentMode = value));
                group.CloseComponent();
            }));
            content.CloseComponent();
        });

        AddEditor(builder, 4, () => Model.AzureAdJoinType, content =>
        {
            content.OpenComponent<FormGroup>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Dropdown<WindowsAutopilotTemplateAzureAdJoinTypeUi>>(0);
                group.AddComponentParameter(1, "Items",
                    (IEnumerable<DropdownItem<WindowsAutopilotTemplateAzureAdJoinTypeUi>>)AzureAdJoinTypeDropdownItems);
                group.AddComponentParameter(2, "Disabled", isPreProvisioning);
                group.AddComponentParameter(3, "SelectedKey", Model.AzureAdJoinType);
                group.AddComponentParameter(4, "SelectedKeyChanged",
                    EventCallback.Factory.Create<WindowsAutopilotTemplateAzureAdJoinTypeUi>(this, value => Model.AzureAdJoinType = value));
                group.CloseComponent();
            }));
            content.CloseComponent();
        });

        // The connectivity-check option appears only for hybrid join. When it is hidden, its last
        // value stays in Model and is still saved.
        if (Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.HybridAzureAdJoined)
        {
            AddRadioEditor(builder, 5, () => Model.HybridAzureADJoinSkipConnectivityCheck, YesNoTypesDictionary, isPreProvisioning,
                Model.HybridAzureADJoinSkipConnectivityCheck, value => Model.HybridAzureADJoinSkipConnectivityCheck = value);
        }

        AddRadioEditor(builder, 6, () => Model.ShowMicrosoftSoftwareLicenseTerms, ShowHideTypesDictionary, isPreProvisioning,
            Model.ShowMicrosoftSoftwareLicenseTerms, value => Model.ShowMicrosoftSoftwareLicenseTerms = value);

        AddRadioEditor(builder, 7, () => Model.ShowPrivacySettings, ShowHideTypesDictionary, isPreProvisioning,
            Model.ShowPrivacySettings, value => Model.ShowPrivacySettings = value);

        AddRadioEditor(builder, 8, () => Model.HideChangeAccountOptions, ShowHideTypesDictionary, isPreProvisioning,
            Model.HideChangeAccountOptions, value => Model.HideChangeAccountOptions = value);

        AddRadioEditor(builder, 9, () => Model.UserAccountType, UserAccountTypesDictionary, isPreProvisioning,
            Model.UserAccountType, value => Model.UserAccountType = value);

        // Shown only for the user-driven mode. OnDeploymentModeSelected sets this to No when
        // pre-provisioning is chosen.
        if (Model.DeploymentMode == WindowsAutopilotTemplateDeploymentModeUi.UserDriven)
        {
            AddRadioEditor(builder, 10, () => Model.PreprovisioningAllowed, YesNoTypesDictionary, isPreProvisioning,
                Model.PreprovisioningAllowed, value => Model.PreprovisioningAllowed = value);
        }

        AddEditor(builder, 11, () => Model.Locale, content =>
        {
            content.OpenComponent<Select2<Select2Item, string>>(0);
            content.AddComponentParameter(1, "Items", LocaleItems);
            content.AddComponentParameter(2, "AllowClear", false);
            content.AddComponentParameter(3, "SelectedValue", Model.Locale);
            content.AddComponentParameter(4, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Locale = value));
            content.CloseComponent();
        });

        // The keyboard option is hidden only when the locale is "user-select", compared ignoring
        // case, so "User-Select" hides it too. A null Locale does not match, so the option is
        // shown.
        if (!string.Equals(Model.Locale, "user-select", StringComparison.CurrentCultureIgnoreCase))
        {
            AddRadioEditor(builder, 12, () => Model.KeyboardSelectionPageSkipped, YesNoTypesDictionary, null,
                Model.KeyboardSelectionPageSkipped, value => Model.KeyboardSelectionPageSkipped = value);
        }

        // Here the disabled flag depends on the join type rather than the mode: it is true only
        // for hybrid join.
        AddRadioEditor(builder, 13, () => Model.ApplyDeviceNameTemplate, YesNoTypesDictionary,
            Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.HybridAzureAdJoined,
            Model.ApplyDeviceNameTemplate, value => Model.ApplyDeviceNameTemplate = value);

        // The help label and the name template box appear only for the Azure AD joined type with
        // the template option set to Yes. Their sequence numbers 14 to 17 stay fixed, which lets
        // Blazor match them across renders.
        if (Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.AzureAdJoined
            && Model.ApplyDeviceNameTemplate == WindowsAutopilotTemplateYesNoTypeUi.Yes)
        {
            builder.OpenComponent<FormGroup>(14);
            builder.AddComponentParameter(15, "Class", "mb-0");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(0, "label");
                group.AddContent(1, Loc["DeviceNameTemplateHelpText"]);
                group.CloseElement();
            }));
            builder.CloseComponent();

            AddTextEditor(builder, 17, () => Model.DeviceNameTemplate, Model.DeviceNameTemplate,
                value => Model.DeviceNameTemplate = value);
        }

        builder.OpenComponent<SubmitButtonsPanel>(18);
        builder.AddComponentParameter(19, "ShowSaveButton", true);
        builder.AddComponentParameter(20, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(21, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(22, "IsSaveLoading", _isLoading);
        builder.AddComponentParameter(23, "IsSaveAndExitLoading", _isLoading);
        builder.AddComponentParameter(24, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(25, "OnCancelAndExitClick", EventCallback.Factory.Create(this, ReturnBack));
        // Keeps the panel instance so HandleSubmit can ask which submit button was pressed.
        builder.AddComponentReferenceCapture(26, panel => _buttonsPanel = (SubmitButtonsPanel)panel);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps each editor in its own region so every caller can reuse inner sequence numbers 0 to 2.
    /// The caller's sequence number then tells one editor from another. EditorWithLabelFor receives
    /// the field expression as For and the input markup as its ChildContent.
    /// </summary>
    private static void AddEditor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<T>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is captured when the form renders, and valueChanged writes user input back to the
    /// matching Model property.
    /// </summary>
    private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> valueChanged)
    {
        AddEditor(builder, sequence, field, content =>
        {
            content.OpenComponent<TextInput<string>>(0);
            content.AddComponentParameter(1, "Value", value);
            content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            content.CloseComponent();
        });
    }

    /// <summary>
    /// items is passed through untyped as the Radio's Items parameter. When disabled is null,
    /// sequence 3 is simply not emitted, which is allowed inside the region because sequence
    /// numbers still increase.
    /// </summary>
    private void AddRadioEditor<T>(RenderTreeBuilder builder, int sequence, Expression<Func<T>> field, object items, bool? disabled, T value, Action<T> valueChanged)
    {
        AddEditor(builder, sequence, field, content =>
        {
            content.OpenComponent<Radio<T>>(0);
            content.AddComponentParameter(1, "Items", items);
            content.AddComponentParameter(2, "Inline", true);
            if (disabled.HasValue)
            {
                content.AddComponentParameter(3, "Disabled", disabled.Value);
            }
            content.AddComponentParameter(4, "Value", value);
            content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
            content.CloseComponent();
        });
    }
}
