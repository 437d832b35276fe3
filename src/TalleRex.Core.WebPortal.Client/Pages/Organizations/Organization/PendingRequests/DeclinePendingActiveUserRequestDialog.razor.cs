/*
 * Shows a modal confirmation for declining a pending request, collects a free-text rejection
 * reason and hands it, with the request id, to the parent through OnDecline. The parent must call
 * OpenDialogAsync, which resets the state and opens the captured ModalDialog. The OK button runs
 * DeclineRequest, and closing the dialog raises HandleClosed. The _declined flag links these two
 * paths, so a cancel is reported only when no decline has succeeded.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.PendingRequests;

using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

public class DeclinePendingActiveUserRequestDialog : ComponentBase
{
    #nullable disable
    private int _requestId;
    private string _username;
    private ModalDialog _dialogRef;
    /// <summary>
    /// Set to true only after OnDecline completes without throwing, and read by HandleClosed to
    /// tell a completed decline from a cancel.
    /// </summary>
    private bool _declined;

    #nullable restore

    #nullable disable
    [Parameter][Required]
    public EventCallback<(int RequestId, string RejectionReason)> OnDecline { get; set; }

    [Parameter]
    public EventCallback OnCancel { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "Title", null));
        builder.AddComponentParameter(2, "Centered", true);
        builder.AddComponentParameter(3, "Width", "600px");
        builder.AddComponentParameter(4, "ShowCloseButton", true);
        // With this false, the dialog stays open while the parent's handler runs, and it can stay
        // open if that handler throws. DeclineRequest closes the dialog itself after a success.
        builder.AddComponentParameter(5, "CloseOnOk", false);
        builder.AddComponentParameter(6, "OkButtonCaption", LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "DeclineButton", null));
        builder.AddComponentParameter(7, "OkButtonStyle", ButtonStyle.Danger);
        builder.AddComponentParameter(8, "CancelButtonCaption", LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "CancelButton", null));
        builder.AddComponentParameter(9, "CancelButtonStyle", ButtonStyle.Secondary);
        builder.AddComponentParameter(10, "OnOkButtonClick", EventCallback.Factory.Create(this, DeclineRequest));
        builder.AddComponentParameter(11, "OnClosed", EventCallback.Factory.Create(this, HandleClosed));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "decline-request-dialog");

            content.OpenElement(15, "p");
            content.AddAttribute(16, "class", "decline-request-message");
            // A generic description is shown when the username is null, empty or whitespace.
            // Otherwise the name is formatted into the message.
            if (string.IsNullOrWhiteSpace(_username))
            {
                content.AddContent(17, LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "Description", null));
            }
            else
            {
                content.AddContent(18, LocalizationHelper.LocalizeFormat<DeclinePendingActiveUserRequestDialog>(this, "DescriptionForUser", new object[] { _username }));
            }
            content.CloseElement();

            content.OpenComponent<EditorWithLabel>(19);
            content.AddComponentParameter(20, "Label", LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "RejectionReason", null));
            content.AddComponentParameter(21, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(22);
                editor.AddComponentParameter(23, "Value", _rejectionReason);
                // Each edit is copied into _rejectionReason, which is the value DeclineRequest
                // sends. An empty reason is sent as is, because nothing here rejects it.
                editor.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    _rejectionReason = value;
                }));
                editor.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenElement(25, "span");
            content.AddAttribute(26, "class", "decline-request-hint");
            content.AddContent(27, LocalizationHelper.Localize<DeclinePendingActiveUserRequestDialog>(this, "RejectionReasonHint", null));
            content.CloseElement();

            content.CloseElement();
        }));
        // _dialogRef stays null until the first render, so calling OpenDialogAsync before then
        // throws a NullReferenceException.
        builder.AddComponentReferenceCapture(28, value => _dialogRef = (ModalDialog)value);
        builder.CloseComponent();
    }

    public Task OpenDialogAsync(int requestId, string username = null)
    {
        _requestId = requestId;
        _username = username;
        // Both values are reset so that a reason typed during an earlier opening is not sent
        // again, and so that a cancel after an earlier decline is still reported.
        _rejectionReason = string.Empty;
        _declined = false;
        return _dialogRef.OpenDialog();
    }

    private string _rejectionReason = string.Empty;

    private async Task DeclineRequest()
    {
        // The finally block clears the in-process state whether OnDecline succeeds or throws.
        _dialogRef.SetInProcess(true);
        try
        {
            // If the callback throws, the exception is swallowed and _declined stays false. The
            // method then returns before Close, which leaves the dialog open so the user can try
            // again.
            await OnDecline.InvokeAsync((_requestId, _rejectionReason));
            _declined = true;
        }
        catch (Exception)
        {
            // Keep the dialog open.
            return;
        }
        finally
        {
            _dialogRef.SetInProcess(false);
        }

        // This runs only after a successful decline. If closing raises OnClosed, HandleClosed sees
        // that _declined is set and skips OnCancel.
        await _dialogRef.Close();
    }

    private Task HandleClosed()
    {
        // Every close that follows no successful decline, whether by the Cancel or the close
        // button, is reported to the parent as a cancel.
        if (!_declined)
        {
            return OnCancel.InvokeAsync();
        }

        return Task.CompletedTask;
    }
}
