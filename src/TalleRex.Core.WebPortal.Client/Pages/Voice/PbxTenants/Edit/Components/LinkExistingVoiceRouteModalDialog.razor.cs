/*
 * Shows a modal in which the user picks one existing voice route of a PBX tenant and links it to
 * that tenant. The caller keeps a reference and calls OpenAsync, which resets the selection, opens
 * the modal and fetches the choices from ListTenantVoiceRoutes, with a spinner showing meanwhile.
 * RenderBody draws a spinner, a none-found notice or a select whose value is bound to _selected,
 * followed by Save and Cancel buttons. SaveAsync sends only the route identity to
 * LinkExistingVoicePolicies, passes the returned status to OnLinked and closes; failures raise a
 * toast and leave the modal open.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;

public class LinkExistingVoiceRouteModalDialog : ComponentBase
{
    /// <summary>
    /// Filled in by the reference capture after the first render; null before that, hence the
    /// checks in OpenAsync and CloseAsync.
    /// </summary>
    private ModalDialog _modal;
    /// <summary>
    /// Empty string means no route is chosen; this disables Save and makes SaveAsync exit at once.
    /// The placeholder option's empty value resets it.
    /// </summary>
    private string _selected = string.Empty;
    /// <summary>
    /// Stays null if the list call fails; null and zero length both lead to the none-found notice.
    /// </summary>
    private PbxVoicePolicyPickerUi[] _options;
    /// <summary>
    /// Set for the whole list request, whether it succeeds or fails; it drives the spinner and
    /// disables Save.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Set during SaveAsync to disable both buttons and show Save as loading.
    /// </summary>
    private bool _isBusy;

    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IVoicePbxController VoicePbxController { get; set; }

    [Parameter] public int PackageId { get; set; }
    [Parameter] public int PbxTenantId { get; set; }
    /// <summary>
    /// Given the status the link call returns, before the modal is closed.
    /// </summary>
    [Parameter] public EventCallback<PbxTenantVoicePoliciesStatusUi> OnLinked { get; set; }

    /// <summary>
    /// The built-in OK, Cancel and message box of the modal are switched off, leaving the body's
    /// buttons as the only way to act.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "TitleIconClass", IconsHelper.Class(SpaceVoicePbxTenants_Edit.Icon));
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize(this, "Title", null));
        builder.AddComponentParameter(3, "ShowOkButton", false);
        builder.AddComponentParameter(4, "ShowCancelButton", false);
        builder.AddComponentParameter(5, "ShowMessageBox", false);
        builder.AddComponentParameter(6, "Width", "700px");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderBody);
        builder.AddComponentReferenceCapture(45, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        // Exactly one of spinner, notice or select is drawn; the button row is drawn regardless.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(8);
            builder.AddComponentParameter(9, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_options == null || _options.Length == 0)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "alert alert-info");
            builder.AddContent(12, LocalizationHelper.Localize(this, "Info_NoneFound", null));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mb-2");

            builder.OpenElement(15, "label");
            builder.AddAttribute(16, "class", "form-label");
            builder.AddContent(17, LocalizationHelper.Localize(this, "Label_Identity", null));
            builder.CloseElement();

            builder.OpenElement(19, "select");
            builder.AddAttribute(20, "class", "form-select");
            // Together with the binder and SetUpdatesAttributeName, this works like @bind. The
            // renderer learns that onchange updates "value", so its stored value matches what the
            // user picked.
            builder.AddAttribute(21, "value", BindConverter.FormatValue(_selected));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => _selected = value, _selected));
            builder.SetUpdatesAttributeName("value");

            builder.OpenElement(23, "option");
            builder.AddAttribute(24, "value");
            builder.AddContent(25, LocalizationHelper.Localize(this, "DefaultLabel_PickOne", null));
            builder.CloseElement();

            // Each route's Identity becomes the option value and its Summary the visible text;
            // frames are matched by position because no keys are set.
            foreach (var r in _options)
            {
                builder.OpenElement(26, "option");
                builder.AddAttribute(27, "value", r.Identity);
                builder.AddContent(28, r.Summary);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "d-flex gap-2 mt-3 justify-content-end");

        builder.OpenComponent<Button>(31);
        builder.AddComponentParameter(32, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(33, "IconClass", "brilalin-link");
        builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, SaveAsync));
        builder.AddComponentParameter(35, "IsLoading", _isBusy);
        // Example: just after loading, _selected is empty, so Save is disabled until a route is
        // picked.
        builder.AddComponentParameter(36, "Disabled", _isBusy || _isLoading || string.IsNullOrEmpty(_selected));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
            content.AddContent(38, LocalizationHelper.Localize(this, "Button_Save", null))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(40);
        builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, CloseAsync));
        // Only saving blocks Cancel; the modal can still be closed while routes are loading.
        builder.AddComponentParameter(42, "Disabled", _isBusy);
        builder.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
            content.AddContent(44, LocalizationHelper.Localize(this, "Button_Cancel", null))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Clearing state before opening keeps an earlier list or choice from showing. Rendering before
    /// the fetch shows the spinner. Errors are toasted, and finally ends loading, so a failed fetch
    /// shows the none-found notice.
    /// </summary>
    public async Task OpenAsync()
    {
        _selected = string.Empty;
        _options = null;
        _isLoading = true;

        if (_modal != null)
            await _modal.OpenDialog();

        StateHasChanged();

        try
        {
            _options = await VoicePbxController.ListTenantVoiceRoutes(PackageId, PbxTenantId);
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

    /// <summary>
    /// Skipped silently when no modal reference has been captured yet.
    /// </summary>
    private async Task CloseAsync()
    {
        if (_modal != null)
            await _modal.Close();
    }

    private async Task SaveAsync()
    {
        // Same rule as the Save button's disabled state, checked again in the handler.
        if (string.IsNullOrEmpty(_selected))
            return;

        _isBusy = true;
        // Renders the busy state before the request so that neither button can be pressed again
        // mid-save.
        StateHasChanged();

        try
        {
            // Only the route identity is set; the gateway and routing-policy identities are null.
            var result = await VoicePbxController.LinkExistingVoicePolicies(
                PackageId, PbxTenantId,
                pstnGatewayIdentity: null,
                voiceRouteIdentity: _selected,
                voiceRoutingPolicyIdentity: null);

            if (OnLinked.HasDelegate)
                await OnLinked.InvokeAsync(result);

            // Not reached if the link call or the callback throws, so on failure the modal stays
            // open with the route still selected.
            await CloseAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Also runs after a successful close, so the next opening starts with the buttons
            // enabled.
            _isBusy = false;
            StateHasChanged();
        }
    }
}
