/*
 * Shows a modal that lists the PBX tenant's existing voice routing policies and links the one the
 * user picks. A parent calls OpenAsync, which clears the previous state, opens the modal and
 * fetches the list from IVoicePbxController. While the list loads the content shows a spinner,
 * then either a notice or a select bound to _selected. SaveAsync sends the chosen identity to the
 * controller, hands the returned status to OnLinked and closes the modal. A failure in either call
 * is shown as a toast and leaves the dialog open.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

public class LinkExistingVoiceRoutingPolicyModalDialog : ComponentBase
{

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int PbxTenantId { get; set; }

    /// <summary>
    /// Raised only after a successful link, with the status from LinkExistingVoicePolicies, and
    /// before the dialog closes.
    /// </summary>
    [Parameter]
    public EventCallback<PbxTenantVoicePoliciesStatusUi> OnLinked { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IVoicePbxController VoicePbxController { get; set; } = null!;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the first render.
    /// </summary>
    private ModalDialog _modal = null!;

    /// <summary>
    /// Holds the Identity of the chosen option. Empty means nothing is picked: that disables the
    /// save button and makes SaveAsync return early. The placeholder option has an empty value, so
    /// picking it returns to this state.
    /// </summary>
    private string _selected = string.Empty;
    /// <summary>
    /// Null both before loading finishes and after a failed load. An empty array gets the same
    /// "none found" notice.
    /// </summary>
    private PbxVoicePolicyPickerUi[]? _options;
    private bool _isLoading;
    /// <summary>
    /// True while a save is in progress; it shows the save button as loading and disables both
    /// buttons.
    /// </summary>
    private bool _isBusy;

    /// <summary>
    /// The ModalDialog's own OK, Cancel and message box are turned off, so the buttons in
    /// BuildDialogContent are the only actions.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "TitleIconClass", IconsHelper.Class(SpaceVoicePbxTenants_Edit.Icon));
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize(this, "Title"));
        builder.AddComponentParameter(3, "ShowOkButton", false);
        builder.AddComponentParameter(4, "ShowCancelButton", false);
        builder.AddComponentParameter(5, "ShowMessageBox", false);
        builder.AddComponentParameter(6, "Width", "700px");
        // Passing the method as the fragment means each render rebuilds the content from the
        // current fields.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddComponentReferenceCapture(8, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each branch uses its own sequence numbers, so the diff treats the spinner, the notice and
    /// the select as separate content.
    /// </summary>
    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_options == null || _options.Length == 0)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "alert alert-info");
            builder.AddContent(4, LocalizationHelper.Localize(this, "Info_NoneFound"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "mb-2");

            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "class", "form-label");
            builder.AddContent(9, LocalizationHelper.Localize(this, "Label_Identity"));
            builder.CloseElement();

            builder.OpenElement(10, "select");
            builder.AddAttribute(11, "class", "form-select");
            // Manual two-way binding: the value is written out, and the onchange binder writes the
            // chosen value back to _selected. SetUpdatesAttributeName marks that the event already
            // updates the DOM "value".
            builder.AddAttribute(12, "value", BindConverter.FormatValue(_selected));
            builder.AddAttribute(13, "onchange",
                EventCallback.Factory.CreateBinder(this, value => _selected = value, _selected));
            builder.SetUpdatesAttributeName("value");

            builder.OpenElement(14, "option");
            builder.AddAttribute(15, "value");
            builder.AddContent(16, LocalizationHelper.Localize(this, "DefaultLabel_PickOne"));
            builder.CloseElement();

            // Each option submits its Identity and shows its Summary.
            foreach (var option in _options)
            {
                builder.OpenElement(17, "option");
                builder.AddAttribute(18, "value", option.Identity);
                builder.AddContent(19, option.Summary);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // The button row is rendered in every state, including while loading and when no options
        // exist.
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "d-flex gap-2 mt-3 justify-content-end");

        builder.OpenComponent<Button>(22);
        builder.AddComponentParameter(23, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(24, "IconClass", "brilalin-link");
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, SaveAsync));
        builder.AddComponentParameter(26, "IsLoading", _isBusy);
        // Right after a load, _selected is empty, so save stays disabled until a policy is picked.
        builder.AddComponentParameter(27, "Disabled", _isBusy || _isLoading || string.IsNullOrEmpty(_selected));
        builder.AddAttribute(28, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Save"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(29);
        builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, CloseAsync));
        builder.AddComponentParameter(31, "Disabled", _isBusy);
        builder.AddAttribute(32, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Cancel"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The reset happens before the modal opens, so an earlier selection or list never shows. The
    /// first StateHasChanged draws the spinner before the fetch is awaited. The finally block
    /// clears loading even when the fetch fails, which leaves the "none found" notice.
    /// </summary>
    public async Task OpenAsync()
    {
        _selected = string.Empty;
        _options = null;
        _isLoading = true;

        if (_modal != null)
        {
            await _modal.OpenDialog();
        }

        StateHasChanged();

        try
        {
            _options = await VoicePbxController.ListTenantVoiceRoutingPolicies(PackageId, PbxTenantId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    private async Task CloseAsync()
    {
        if (_modal != null)
        {
            await _modal.Close();
        }
    }

    /// <summary>
    /// The empty check repeats the button's disabled rule, in case the handler is reached anyway.
    /// If the link call or OnLinked throws, the dialog stays open with its selection kept, and
    /// _isBusy is cleared in finally.
    /// </summary>
    private async Task SaveAsync()
    {
        if (string.IsNullOrEmpty(_selected))
        {
            return;
        }

        _isBusy = true;
        StateHasChanged();

        try
        {
            var status = await VoicePbxController
                .LinkExistingVoicePolicies(PackageId, PbxTenantId, null, null, _selected);

            if (OnLinked.HasDelegate)
            {
                await OnLinked.InvokeAsync(status);
            }

            await CloseAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }
    }
}
