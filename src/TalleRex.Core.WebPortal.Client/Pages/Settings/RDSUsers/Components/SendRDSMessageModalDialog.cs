/*
 * Shows a centered modal where a user types a text message for one recipient and sends it through
 * the injected collection controller. A parent calls OpenDialog with the recipient, which clears
 * the previous text and opens the modal instance captured during rendering. The Send button runs
 * SendMessage, which marks the modal busy, passes OrgItemId, CollectionId, the recipient and the
 * text to the controller, toasts the outcome, and closes the modal only on success. The message
 * lives in a field bound two-way to a text area, and it is reset to empty on open, on successful
 * send and on close.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components
{
    public class SendRDSMessageModalDialog : ComponentBase
    {
        /// <summary>
        /// Stays null until the first render assigns it through the reference capture at the end of
        /// BuildRenderTree, so OpenDialog and CloseDialog silently do nothing before the component
        /// has rendered.
        /// </summary>
        private ModalDialog _modal = default;
        [Inject] protected IRdsCollectionController Controller { get; set; }
        [Inject] protected IJSRuntime JS { get; set; }
        [Inject] private IconsService Icons { get; set; }

        /// <summary>
        /// These are plain properties, not component parameters, so the parent must set them on a
        /// component reference before a send; otherwise 0 is passed to the controller.
        /// </summary>
        public int CollectionId { get; set; }

        public int OrgItemId { get; set; }
        private string _message = string.Empty;
        private string _recipient = string.Empty;

        /// <summary>
        /// The recipient string is stored unchanged and later handed as-is to the controller, so
        /// the caller decides its format.
        /// </summary>
        public async Task OpenDialog(string recipientInfo)
        {
            if (_modal is not null)
            {
                _recipient = recipientInfo;
                // Clearing here means a reopened dialog never shows text left over from a
                // cancelled or failed attempt.
                _message = string.Empty;
                await _modal.OpenDialog();
            }
        }

        private async Task SendMessage()
        {
            // Marking the modal busy before the await and clearing it in finally keeps it busy
            // only while the send is running, whether the send succeeds or throws.
            _modal?.SetInProcess(true);
            try
            {
                await Controller.SendRdsMessage(OrgItemId, CollectionId, _recipient, _message);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<SendRDSMessageModalDialog>(this, "SUCCESS.SEND_MESSAGE_SUCCESS"));
                // Cleared before closing so the text area is already empty if the dialog is
                // reopened.
                _message = string.Empty;
                await CloseDialog();
            }
            catch (Exception ex)
            {
                // On failure the error is toasted but the dialog stays open with the typed text
                // kept, so the user can retry without retyping.
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<SendRDSMessageModalDialog>(this, "ERROR.SEND_MESSAGE_FAILED"));
            }
            finally
            {
                _modal?.SetInProcess(false);
            }
        }

        private async Task CloseDialog()
        {
            if (_modal is not null)
            {
                // Cleared on every close, including a cancel, not only after a successful send.
                _message = string.Empty;
                await _modal.Close();
            }
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(0);
            __builder.AddComponentParameter(1, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog>((TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog)(this), "Label_ModalTitle")));
            __builder.AddComponentParameter(2, "Centered", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(true));
            __builder.AddComponentParameter(3, "ShowMessageBox", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(false));
            __builder.AddComponentParameter(4, "ShowOkButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(true));
            __builder.AddComponentParameter(5, "OkButtonCaption", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog>((TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog)(this), "Button_Send")));
            __builder.AddComponentParameter(6, "OkButtonIconClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Icons.Class(TalleRex.Core.WebPortal.Dto.Common.IconUi.Envelope, TalleRex.Core.WebPortal.Dto.Common.IconSize.SizeLarge) + " btn-icon-lg"));
            // The OK button is wired to SendMessage, which makes this callback the only path that
            // reaches the controller.
            __builder.AddComponentParameter(7, "OnOkButtonClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)(this), (global::System.Func<global::System.Threading.Tasks.Task>)(() => this.SendMessage()))));
            // The modal must not close itself on OK, because closing is left to SendMessage and
            // happens only after the controller call and success toast finish; a failed send then
            // keeps the dialog open.
            __builder.AddComponentParameter(8, "CloseOnOk", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(false));
            __builder.AddComponentParameter(9, "ShowCancelButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(true));
            __builder.AddComponentParameter(10, "CancelButtonCaption", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog>((TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Components.SendRDSMessageModalDialog)(this), "Button_Cancel")));
            // Cancel is styled as a danger button, and Send uses the envelope icon at large size
            // plus an extra large-icon class.
            __builder.AddComponentParameter(11, "CancelButtonStyle", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Danger));
            __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "srm-modal");
                __builder2.AddAttribute(15, "b-mx2iv2d6e5");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(16);
                __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(18);
                    // Rows is a nullable int parameter; 10 sets the visible height of the message
                    // box.
                    __builder3.AddComponentParameter(19, "Rows", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(10));
                    __builder3.AddComponentParameter(20, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(_message));
                    // Each change from the text area is written straight back to _message, so
                    // SendMessage always reads the latest text without a separate submit step.
                    __builder3.AddComponentParameter(21, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>((object)(this), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)(this), __value => _message = __value, _message))));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            // Stores the rendered ModalDialog instance so that OpenDialog, CloseDialog and
            // SetInProcess can drive it from code.
            __builder.AddComponentReferenceCapture(22, (__value) => {
_modal = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
}
);
            __builder.CloseComponent();
        }
    }
}
