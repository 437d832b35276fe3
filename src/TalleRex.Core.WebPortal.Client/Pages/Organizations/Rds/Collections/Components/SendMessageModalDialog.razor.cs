/*
 * Lets a user type a text message and send it to one recipient through
 * IRdsCollectionController.SendRdsMessage, scoped by OrgItemId and CollectionId. A parent
 * component holds a reference to this dialog and calls OpenDialog(recipient), which stores the
 * recipient, clears any earlier draft and shows the modal. The text area writes every edit into
 * _message. The Send button runs SendMessage, which shows a spinner, calls the controller, shows a
 * success toast and closes the dialog. On failure it shows an error toast and leaves the dialog
 * open. _modal is only assigned by the reference capture during rendering, so every call made
 * before the first render does nothing.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;

public class SendMessageModalDialog : ComponentBase
{
    /// <summary>
    /// Used only by SendMessage to deliver the message.
    /// </summary>
    [Inject]
    protected IRdsCollectionController Controller { get; set; }

    /// <summary>
    /// Passed to JsHelper and ErrorHelper for the spinner and the success and error toasts.
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; }

    /// <summary>
    /// Sent together with OrgItemId on every SendRdsMessage call, so the parent must set both
    /// before the user presses Send.
    /// </summary>
    [Parameter]
    public int CollectionId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    /// <summary>
    /// Stays null until the first render runs the reference capture at the end of BuildRenderTree;
    /// OpenDialog and CloseDialog both check for that.
    /// </summary>
    private ModalDialog _modal;
    /// <summary>
    /// Two-way bound to the text area and reset to empty on each OpenDialog, so a draft from an
    /// earlier recipient does not carry over.
    /// </summary>
    private string _message = string.Empty;
    /// <summary>
    /// Set only by OpenDialog and passed unchanged to the controller.
    /// </summary>
    private string _recipient = string.Empty;

    public async Task OpenDialog(string recipient)
    {
        // Called before the first render, this returns without storing the recipient or opening
        // anything.
        if (_modal is null) return;
        _recipient = recipient;
        _message = string.Empty;
        await _modal.OpenDialog();
    }

    private async Task SendMessage()
    {
        try
        {
            // The await using disposes the spinner when the try block exits, whether it ends
            // normally or by an exception, so the spinner is gone before the catch shows its error
            // toast.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // Any exception thrown here skips the success toast and the close, and goes straight
            // to the catch below.
            await Controller.SendRdsMessage(OrgItemId, CollectionId, _recipient, _message);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<SendMessageModalDialog>(this, "SUCCESS.SEND_MESSAGE_SUCCESS", (string)null));

            // The dialog closes only after a successful send; on failure the typed text stays in
            // place so the user can try again.
            await CloseDialog();
        }
        catch (Exception e)
        {
            // Hands the exception and a localized fallback text to ErrorHelper, which shows the
            // error toast; the exception is not rethrown.
            await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<SendMessageModalDialog>(this, "ERROR.SEND_MESSAGE_FAILED", (string)null));
        }
    }

    /// <summary>
    /// Shared by the Cancel button and by SendMessage after a successful send.
    /// </summary>
    private async Task CloseDialog()
    {
        if (_modal != null)
            await _modal.Close();
    }

    /// <summary>
    /// Renders a centered ModalDialog with an envelope icon and a localized title, with its
    /// built-in message box, OK and Cancel buttons turned off so that only the Cancel and Send
    /// buttons below act on it.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(0);
        __builder.AddComponentParameter(1, "TitleIconClass", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)Icons.Class((TalleRex.Core.WebPortal.Dto.Common.IconUi?)global::TalleRex.Core.WebPortal.Dto.Common.IconUi.Envelope, global::TalleRex.Core.WebPortal.Dto.Common.IconSize.Large)));
        __builder.AddComponentParameter(2, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.SendMessageModalDialog>(this, "Label_ModalTitle", (string)null)));
        __builder.AddComponentParameter(3, "Centered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(4, "ShowMessageBox", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(5, "ShowOkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(6, "ShowCancelButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(8, "div");
            __builder2.AddAttribute(9, "class", "smm-modal");
            __builder2.AddAttribute(10, "b-m09ncso4rm");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(11);
                __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(13);
                    // A ten-row text area whose value comes from _message.
                    __builder3.AddComponentParameter(14, "Rows", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>((int?)10));
                    __builder3.AddComponentParameter(15, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)_message));
                    // Each change is written back into _message; the callback is created on this
                    // component, so the component re-renders after the update.
                    __builder3.AddComponentParameter(16, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>((Microsoft.AspNetCore.Components.EventCallback<string>)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, (Microsoft.AspNetCore.Components.EventCallback<string>)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, (Action<string>)((string __value) => _message = __value), _message))));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(17, "\r\n\r\n        ");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "smm-actions");
                __builder2.AddAttribute(20, "b-m09ncso4rm");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(21);
                __builder2.AddComponentParameter(22, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                __builder2.AddComponentParameter(23, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                // Cancel closes the dialog without sending, and keeps the text until the next
                // OpenDialog clears it.
                __builder2.AddComponentParameter(24, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (Func<Task>)CloseDialog)));
                __builder2.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(26, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.SendMessageModalDialog>(this, "Button_Cancel", (string)null));
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\r\n            ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(28);
                __builder2.AddComponentParameter(29, "Type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                __builder2.AddComponentParameter(30, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                __builder2.AddComponentParameter(31, "IconClass", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)Icons.Class((TalleRex.Core.WebPortal.Dto.Common.IconUi?)global::TalleRex.Core.WebPortal.Dto.Common.IconUi.Send, global::TalleRex.Core.WebPortal.Dto.Common.IconSize.Large)));
                // Send starts SendMessage with the current _recipient and _message values.
                __builder2.AddComponentParameter(32, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (Func<Task>)SendMessage)));
                __builder2.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(34, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.SendMessageModalDialog>(this, "Button_Send", (string)null));
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        // Stores the rendered ModalDialog instance in _modal, which OpenDialog and CloseDialog
        // depend on.
        __builder.AddComponentReferenceCapture(35, (object __value) => {
            _modal = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
        }
        );
        __builder.CloseComponent();
    }
}
