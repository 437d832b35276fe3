/*
 * Shows a confirmation dialog for deleting a peer account by building a ModalDialog in code, with
 * the peer's username label and a localized question as its body. A parent opens it through
 * OpenDialog on a reference to this component, and the dialog's OK button runs Delete. Delete
 * starts the server-side deletion for PeerId and then navigates to the peers index for UserId. The
 * optional start and end callbacks bracket the whole deletion, and the end callback fires even
 * when deletion fails.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;

public class ConfirmPeerAccountDeletionModalDialog : ComponentBase
{
    /// <summary>
    /// Stays null until the first render, when the reference capture in BuildRenderTree assigns it.
    /// </summary>
    private ModalDialog _confirmDeleteModal = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IPeersController PeersController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Parameter, EditorRequired]
    public int UserId { get; set; }

    [Parameter, EditorRequired]
    public int PeerId { get; set; }

    [Parameter, EditorRequired]
    public UserPeerEditModel Peer { get; set; } = null!;

    [Parameter]
    public EventCallback OnOnDeleteStart { get; set; }

    [Parameter]
    public EventCallback OnOnDeleteEnd { get; set; }

    /// <summary>
    /// Delegates to the captured dialog; calling this before the component's first render
    /// dereferences the still-null field and throws.
    /// </summary>
    public Task OpenDialog()
    {
        return _confirmDeleteModal.OpenDialog();
    }

    /// <summary>
    /// Any exception from the callbacks, toasts, deletion request or navigation is caught and shown
    /// as an error toast, so the remaining steps are skipped and the user stays on the current
    /// page.
    /// </summary>
    private async Task Delete()
    {
        try
        {
            // Skipped when the parent binds no handler, so the component also works without one.
            if (OnOnDeleteStart.HasDelegate)
            {
                await OnOnDeleteStart.InvokeAsync();
            }

            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(
                    this,
                    "Init.PeerDelete"));

            // The success toast and the navigation wait on this call, so they happen only if the
            // request completes without throwing.
            await PeersController.RunDeletePeerBackgroundTask(PeerId);

            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(
                    this,
                    "Success.PeerDelete"));

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserPeers_Index, UserId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs after both success and failure, so a parent that reacted to the start callback
            // still gets the end call when deletion throws.
            if (OnOnDeleteEnd.HasDelegate)
            {
                await OnOnDeleteEnd.InvokeAsync();
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "ShowOkButton", true);
        builder.AddComponentParameter(
            2,
            "OkButtonCaption",
            LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(this, "Confirm"));
        builder.AddComponentParameter(
            3,
            "CancelButtonCaption",
            LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(this, "Cancel"));
        builder.AddComponentParameter(
            4,
            "Title",
            LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(this, "ConfirmPeerAccountDeletionTitle"));
        // Creating the callback with this as receiver binds the OK button to Delete and re-renders
        // this component after Delete finishes.
        builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, Delete));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LabelUsernameLinkedToOrgUser>(7);
            content.AddComponentParameter(8, "User", (IUserLinkedToOrgUser)Peer);
            content.AddComponentParameter(9, "UnboundButtonVisible", false);
            content.CloseComponent();
            content.AddMarkupContent(10, "\r\n        ");
            content.OpenElement(11, "strong");
            content.AddAttribute(12, "class", "mt-6");
            content.AddContent(
                13,
                LocalizationHelper.Localize<ConfirmPeerAccountDeletionModalDialog>(this, "ConfirmPeerDeletionQuestionMessage"));
            content.CloseElement();
        }));
        // Stores the rendered ModalDialog instance so that OpenDialog can reach it.
        builder.AddComponentReferenceCapture(14, value => _confirmDeleteModal = (ModalDialog)value);
        builder.CloseComponent();
    }
}
