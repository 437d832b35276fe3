/*
 * Code-built Blazor page for creating a device-provisioning profile template under an organization
 * item, where the item and package come from the query string. On initialization it loads the
 * locale list and either a copy of the template named by copyFromId or a fixed set of defaults
 * into Model, and shows a spinner until both calls finish. BuildRenderTree wraps the form in a
 * write-access page container, and BuildFormContent re-reads Model on every render to decide which
 * controls appear or are disabled. A valid submit stamps the org item id onto Model, sends it,
 * toasts success and navigates back to the profile list.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/windows-autopilot-profiles/add")]
public class Add : WindowsAutopilotTemplateBase
{
    [Inject]
    private IconsService I { get; set; } = default!;
    [Inject] private IStringLocalizer<Add> Loc { get; set; } = default!;

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "copyFromId")]
    public int CopyFromId { get; set; }

    /// <summary>
    /// Single source of truth for every control; each editor reads from and writes back to this
    /// instance, so replacing it in OnInitializedAsync is what seeds the form.
    /// </summary>
    private WindowsAutopilotTemplateUi Model { get; set; } = new();
    /// <summary>
    /// True only while OnInitializedAsync awaits its two calls; BuildPageContent renders a spinner
    /// instead of the form while it is set.
    /// </summary>
    private bool _isInitialising = false;
    /// <summary>
    /// Covers a submit in flight, driving both the container spinner and the save-and-exit button's
    /// loading state.
    /// </summary>
    private bool _isLoading = false;

    /// <summary>
    /// Built from the server locale list as code/name pairs for the searchable locale dropdown.
    /// </summary>
    private DropdownSelectorItem<string>[] LocaleItems { get; set; } = default!;

    /// <summary>
    /// Used by several editors as their disabled condition, and matched by
    /// OnDeploymentModeSelected, which resets those same fields when user-driven is chosen.
    /// </summary>
    private bool IsUserDrivenMode => Model.DeploymentMode == WindowsAutopilotTemplateDeploymentModeUi.UserDriven;

    protected override async Task OnInitializedAsync()
    {
        _isInitialising = true;

        try
        {
            // Locales are fetched first; if either call throws, the finally still clears the
            // spinner flag and the exception propagates with Model left as the empty instance.
            var locales = await DevicesController.GetWindowsAutopilotTemplateLocaleList();
            LocaleItems = locales.Select(item => new DropdownSelectorItem<string>(item.Code, item.Name)).ToArray();

            // A null result from the copy call falls through to the hand-written defaults below,
            // so a missing or absent source yields a blank profile rather than an error.
            var template = await DevicesController.CopyWindowsAutopilotTemplate(null, CopyFromId);
            // These defaults for the join type, the show/hide fields, the account type and
            // preprovisioning equal the values OnDeploymentModeSelected forces for user-driven
            // mode, so both paths start from the same baseline.
            Model = template ?? new WindowsAutopilotTemplateUi
            {
                Name = string.Empty,
                Description = string.Empty,
                Type = WindowsAutopilotTemplateTypeUi.Jit,
                DeploymentMode = WindowsAutopilotTemplateDeploymentModeUi.AutopilotForExisiting,
                AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinTypeUi.Default,
                HybridAzureADJoinSkipConnectivityCheck = WindowsAutopilotTemplateYesNoTypeUi.No,
                ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Show,
                ShowPrivacySettings = WindowsAutopilotTemplateShowHideTypeUi.Show,
                HideChangeAccountOptions = WindowsAutopilotTemplateShowHideTypeUi.Show,
                UserAccountType = WindowsAutopilotTemplateUserAccountTypeUi.StandardUser,
                PreprovisioningAllowed = WindowsAutopilotTemplateYesNoTypeUi.No,
                Locale = "os-default",
                KeyboardSelectionPageSkipped = WindowsAutopilotTemplateYesNoTypeUi.Yes,
                ApplyDeviceNameTemplate = WindowsAutopilotTemplateYesNoTypeUi.No,
                DeviceNameTemplate = string.Empty,
                ConvertAllTargetedDevicesToAutopilot = WindowsAutopilotTemplateYesNoTypeUi.No,
                IsDefaultForNewDeviceSettings = false,
            };
        }
        finally
        {
            _isInitialising = false;
        }

        // Called only after Model and LocaleItems are populated, so base-class initialization sees
        // the loaded state.
        await base.OnInitializedAsync();
    }
    
    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;

            // The org item from the query string is written onto the model just before sending,
            // overriding whatever a copied template carried.
            Model.ItemId = OrgItemId;
            
            await DevicesController.AddWindowsAutopilotTemplate(Model);

            // The success toast is shown before navigating away, so it is raised while this page
            // is still active.
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"].Value);

            // Navigation sits inside the try, so a failure here is also reported through the error
            // toast.
            ReturnBack();
        }
        catch (Exception exception)
        {
            // On any failure the user stays on the page with their entered values intact, and the
            // finally re-enables the save button.
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isLoading = false;
        }
    }
    
    /// <summary>
    /// When user-driven is picked, the fields that become disabled are reset to the same values as
    /// the fresh-profile defaults, so locked controls never keep values chosen under another mode;
    /// other modes leave the fields untouched.
    /// </summary>
    private void OnDeploymentModeSelected(DropdownItem<WindowsAutopilotTemplateDeploymentModeUi> selectedType)
    {
        if (selectedType.Key == WindowsAutopilotTemplateDeploymentModeUi.UserDriven)
        {
            Model.AzureAdJoinType = WindowsAutopilotTemplateAzureAdJoinTypeUi.Default;
            Model.HybridAzureADJoinSkipConnectivityCheck = WindowsAutopilotTemplateYesNoTypeUi.No;
            Model.ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Show;
            Model.ShowPrivacySettings = WindowsAutopilotTemplateShowHideTypeUi.Show;
            Model.HideChangeAccountOptions = WindowsAutopilotTemplateShowHideTypeUi.Show;
            Model.UserAccountType = WindowsAutopilotTemplateUserAccountTypeUi.StandardUser;
            Model.PreprovisioningAllowed = WindowsAutopilotTemplateYesNoTypeUi.No;
        }
    }

    /// <summary>
    /// Returns to the profile list, carrying the same packageId and orgItemId so the list opens for
    /// the same context.
    /// </summary>
    private void ReturnBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_WindowsAutopilotProfiles, null,
            packageId: PackageId,
            orgItemId: OrgItemId
        ));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_WindowsAutopilotProfilesAdd);
        // The container spinner covers both initial loading and saving, while BuildPageContent
        // additionally hides the form during initialization.
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading || _isInitialising);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_WindowsAutopilotProfilesAdd);
        // Write access is required both to view this page through the container and, in
        // BuildFormContent, to save.
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // Returning early means no EditForm exists until data has loaded, so the form is never
        // bound to the placeholder Model.
        if (_isInitialising)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(2);
        builder.AddComponentParameter(3, "Model", Model);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored; the method group BuildFormContent is returned as
        // the form's child fragment.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each editor is wrapped in a region with a fixed sequence number, so optional blocks can
    /// appear or vanish without shifting the numbers of the others. For example, switching the join
    /// type to hybrid inserts region 6 only, and regions 7 onward diff unchanged.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        AddEditor(builder, 0, () => Model.Name, BuildTextInput(() => Model.Name, value => Model.Name = value));

        AddEditor(builder, 1, () => Model.Description, editor =>
        {
            editor.OpenComponent<TextAreaInput>(0);
            editor.AddComponentParameter(1, "Rows", (int?)3);
            editor.AddComponentParameter(2, "Value", Model.Description);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            editor.CloseComponent();
        });

        // The checkbox is placed in its own region rather than through AddEditor, so it gets no
        // label wrapper and carries its own bottom margin.
        builder.OpenRegion(2);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.IsDefaultForNewDeviceSettings));
        builder.AddComponentParameter(2, "Class", "mb-4");
        builder.AddComponentParameter(3, "Value", Model.IsDefaultForNewDeviceSettings);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.IsDefaultForNewDeviceSettings = value));
        builder.CloseComponent();
        builder.CloseRegion();

        AddRadioEditor(builder, 3, () => Model.ConvertAllTargetedDevicesToAutopilot, () => Model.ConvertAllTargetedDevicesToAutopilot,
            value => Model.ConvertAllTargetedDevicesToAutopilot = value, YesNoTypesDictionary);

        AddEditor(builder, 4, () => Model.DeploymentMode, editor =>
        {
            editor.OpenComponent<FormGroup>(0);
            editor.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Dropdown<WindowsAutopilotTemplateDeploymentModeUi>>(0);
                group.AddComponentParameter(1, "Items", DeploymentModeDropdownItems);
                // Both callbacks fire on a selection, so the reset in OnDeploymentModeSelected and
                // the plain assignment of DeploymentMode are separate handlers on this dropdown.
                group.AddComponentParameter(2, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<WindowsAutopilotTemplateDeploymentModeUi>>(this, OnDeploymentModeSelected));
                group.AddComponentParameter(3, "SelectedKey", Model.DeploymentMode);
                group.AddComponentParameter(4, "SelectedKeyChanged", EventCallback.Factory.Create<WindowsAutopilotTemplateDeploymentModeUi>(this, value => Model.DeploymentMode = value));
                group.CloseComponent();
            }));
            editor.CloseComponent();
        });

        AddEditor(builder, 5, () => Model.AzureAdJoinType, editor =>
        {
            editor.OpenComponent<FormGroup>(0);
            editor.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<Dropdown<WindowsAutopilotTemplateAzureAdJoinTypeUi>>(0);
                group.AddComponentParameter(1, "Items", AzureAdJoinTypeDropdownItems);
                // Locked in user-driven mode, where OnDeploymentModeSelected has already set it
                // back to the default join type.
                group.AddComponentParameter(2, "Disabled", IsUserDrivenMode);
                group.AddComponentParameter(3, "SelectedKey", Model.AzureAdJoinType);
                group.AddComponentParameter(4, "SelectedKeyChanged", EventCallback.Factory.Create<WindowsAutopilotTemplateAzureAdJoinTypeUi>(this, value => Model.AzureAdJoinType = value));
                group.CloseComponent();
            }));
            editor.CloseComponent();
        });

        // The connectivity-check option only exists for hybrid join; switching away hides it but
        // keeps whatever value it last held in Model.
        if (Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.HybridAzureAdJoined)
        {
            AddRadioEditor(builder, 6, () => Model.HybridAzureADJoinSkipConnectivityCheck, () => Model.HybridAzureADJoinSkipConnectivityCheck,
                value => Model.HybridAzureADJoinSkipConnectivityCheck = value, YesNoTypesDictionary, () => IsUserDrivenMode);
        }

        AddRadioEditor(builder, 7, () => Model.ShowMicrosoftSoftwareLicenseTerms, () => Model.ShowMicrosoftSoftwareLicenseTerms,
            value => Model.ShowMicrosoftSoftwareLicenseTerms = value, ShowHideTypesDictionary, () => IsUserDrivenMode);

        AddRadioEditor(builder, 8, () => Model.ShowPrivacySettings, () => Model.ShowPrivacySettings,
            value => Model.ShowPrivacySettings = value, ShowHideTypesDictionary, () => IsUserDrivenMode);

        AddRadioEditor(builder, 9, () => Model.HideChangeAccountOptions, () => Model.HideChangeAccountOptions,
            value => Model.HideChangeAccountOptions = value, ShowHideTypesDictionary, () => IsUserDrivenMode);

        AddRadioEditor(builder, 10, () => Model.UserAccountType, () => Model.UserAccountType,
            value => Model.UserAccountType = value, UserAccountTypesDictionary, () => IsUserDrivenMode);

        // Preprovisioning is offered only in the existing-device mode; in any other mode the radio
        // is not rendered and Model keeps its last value.
        if (Model.DeploymentMode == WindowsAutopilotTemplateDeploymentModeUi.AutopilotForExisiting)
        {
            AddRadioEditor(builder, 11, () => Model.PreprovisioningAllowed, () => Model.PreprovisioningAllowed,
                value => Model.PreprovisioningAllowed = value, YesNoTypesDictionary, () => IsUserDrivenMode);
        }

        AddEditor(builder, 12, () => Model.Locale, editor =>
        {
            editor.OpenComponent<DropdownSelector<string>>(0);
            editor.AddComponentParameter(1, "Items", LocaleItems);
            editor.AddComponentParameter(2, "ShowSearch", true);
            editor.AddComponentParameter(3, "Class", "styled-as-input");
            editor.AddComponentParameter(4, "SelectedValue", Model.Locale);
            editor.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Locale = value));
            editor.CloseComponent();
        });

        // The keyboard-selection choice is hidden only when the locale is the user-select entry,
        // compared case-insensitively under the current culture.
        if (!string.Equals(Model.Locale, "user-select", StringComparison.CurrentCultureIgnoreCase))
        {
            AddRadioEditor(builder, 13, () => Model.KeyboardSelectionPageSkipped, () => Model.KeyboardSelectionPageSkipped,
                value => Model.KeyboardSelectionPageSkipped = value, YesNoTypesDictionary);
        }

        // Here the disabled condition is hybrid join rather than user-driven mode.
        AddRadioEditor(builder, 14, () => Model.ApplyDeviceNameTemplate, () => Model.ApplyDeviceNameTemplate,
            value => Model.ApplyDeviceNameTemplate = value, YesNoTypesDictionary,
            () => Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.HybridAzureAdJoined);

        // The name template text box appears only for the default join type with applying the
        // template set to Yes; both conditions are read from Model on each render.
        if (Model.AzureAdJoinType == WindowsAutopilotTemplateAzureAdJoinTypeUi.Default
            && Model.ApplyDeviceNameTemplate == WindowsAutopilotTemplateYesNoTypeUi.Yes)
        {
            builder.OpenComponent<FormGroup>(15);
            builder.AddComponentParameter(16, "Class", "mb-0");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenElement(0, "label");
                group.AddContent(1, Loc["DeviceNameTemplateHelpText"].Value);
                group.CloseElement();
            }));
            builder.CloseComponent();

            // Sequence 18 follows the group's own 15–17, keeping numbers unique at this level of
            // the builder.
            AddEditor(builder, 18, () => Model.DeviceNameTemplate,
                BuildTextInput(() => Model.DeviceNameTemplate, value => Model.DeviceNameTemplate = value));
        }

        builder.OpenComponent<SubmitButtonsPanel>(19);
        // Only save-and-exit and cancel are offered; save-and-exit submits through the EditForm,
        // which calls HandleSubmit once validation passes.
        builder.AddComponentParameter(20, "ShowSaveButton", false);
        builder.AddComponentParameter(21, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(22, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(23, "IsSaveAndExitLoading", _isLoading);
        builder.AddComponentParameter(24, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(25, "OnCancelAndExitClick", EventCallback.Factory.Create(this, ReturnBack));
        builder.CloseComponent();
    }

    /// <summary>
    /// The field expression lets the label wrapper resolve the property for its label and
    /// validation, while content supplies the actual control. The region restarts numbering at 0,
    /// so each caller needs only one unique outer sequence number.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The expression and the getter point at the same property: one identifies it for the label
    /// wrapper, the other supplies the current value. isDisabled is invoked each time the fragment
    /// renders, so it reflects the latest Model state.
    /// </summary>
    private void AddRadioEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field,
        Func<TValue> getValue, Action<TValue> setValue, object items, Func<bool>? isDisabled = null)
    {
        AddEditor(builder, sequence, field, radio =>
        {
            radio.OpenComponent<Radio<TValue>>(0);
            radio.AddComponentParameter(1, "Items", items);
            radio.AddComponentParameter(2, "Inline", true);
            // Without a predicate the Disabled parameter is not passed at all, leaving the radio's
            // own default, and sequence 3 is simply skipped.
            if (isDisabled != null)
            {
                radio.AddComponentParameter(3, "Disabled", isDisabled());
            }
            radio.AddComponentParameter(4, "SelectedItem", getValue());
            radio.AddComponentParameter(5, "SelectedItemChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            radio.CloseComponent();
        });
    }

    /// <summary>
    /// Returns a deferred fragment whose getter runs at render time, so the input always shows the
    /// current Model value rather than the value at the time this was called.
    /// </summary>
    private RenderFragment BuildTextInput(Func<string> getValue, Action<string> setValue) => input =>
    {
        input.OpenComponent<TextInput<string>>(0);
        input.AddComponentParameter(1, "Value", getValue());
        input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        input.CloseComponent();
    };
}
