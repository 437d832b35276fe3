/*
 * Asks the user what to do when an uploaded file name already exists. OpenDialog formats the
 * message, opens the inner ModalDialog and returns a task that stays pending until one of the
 * three buttons completes it with Skip, Replace or Rename. The modal shows no OK, Cancel or close
 * button and ignores Escape and backdrop clicks, so a button is the only way to finish that task
 * from the UI. The button handlers only set the result and do not close the modal, so the caller
 * must call CloseDialog once it has the answer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components
{
    public class FileExistsModalDialog : ComponentBase
    {
        private ModalDialog? _modal;
        /// <summary>
        /// Connects a button click to the awaiting OpenDialog caller; each call to OpenDialog
        /// replaces it with a fresh one.
        /// </summary>
        private TaskCompletionSource<FileExistsBehaviorResult>? _tcs;
        private string? _fileExistsMessage;

        public async Task<FileExistsBehaviorResult> OpenDialog(string fileName)
        {
            _tcs = new TaskCompletionSource<FileExistsBehaviorResult>();
            // The localized text is used as a format string with the file name filling its
            // placeholder.
            _fileExistsMessage = string.Format(LocalizationHelper.Localize<FileExistsModalDialog>(this, "FileExistsMessage"), fileName);

            // The reference is captured during rendering, so before the first render it is null
            // and opening is skipped.
            if (_modal != null)
            {
                await _modal.OpenDialog();
            }

            // Re-renders so the new message shows, then yields before waiting for the user's
            // choice.
            await InvokeAsync(StateHasChanged);
            await Task.Yield();
            return await _tcs.Task;
        }

        public async Task CloseDialog()
        {
            // Dropping the source here means a result that has not been chosen yet can no longer
            // be set through it.
            _tcs = null;
            _fileExistsMessage = string.Empty;

            if (_modal != null)
            {
                await _modal.Close();
            }
        }

        [Inject]
        private IStringLocalizer<FileExistsModalDialog>? Loc { get; set; }

        private void Skip()
        {
            // TrySetResult lets only the first click count; later clicks on a completed source do
            // nothing.
            _tcs?.TrySetResult(FileExistsBehaviorResult.Skip);
        }

        private void Replace()
        {
            _tcs?.TrySetResult(FileExistsBehaviorResult.Replace);
        }

        private void KeepBoth()
        {
            // "Keep both" is reported to the caller as Rename.
            _tcs?.TrySetResult(FileExistsBehaviorResult.Rename);
        }

        /// <summary>
        /// The render tree is built by hand; the sequence numbers are fixed constants so the
        /// renderer can diff each render against the last.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalDialog>(0);
            builder.AddComponentParameter(1, "ShowOkButton", false);
            builder.AddComponentParameter(2, "ShowCancelButton", false);
            builder.AddComponentParameter(3, "ShowCloseButton", false);
            builder.AddComponentParameter(4, "CloseOnBackdropClick", false);
            builder.AddComponentParameter(5, "CloseOnEscape", false);
            builder.AddComponentParameter(6, "Centered", true);
            builder.AddComponentParameter(7, "Width", "560px");
            builder.AddComponentParameter(8, "Title", (string)Loc!["Title"]);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "d-flex mb-5");
                content.OpenElement(12, "strong");
                content.AddContent(13, _fileExistsMessage);
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(14, "\r\n        ");

                content.OpenElement(15, "div");
                content.AddAttribute(16, "class", "d-flex justify-content-between");

                content.OpenComponent<Button>(17);
                content.AddComponentParameter(18, "Style", ButtonStyle.Light);
                content.AddComponentParameter(19, "Class", "mr-5");
                content.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, Skip));
                content.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, (string)Loc!["Skip"])));
                content.CloseComponent();
                content.AddMarkupContent(23, "\r\n            ");

                content.OpenElement(24, "div");
                content.AddAttribute(25, "class", "d-flex");

                content.OpenComponent<Button>(26);
                content.AddComponentParameter(27, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(28, "Class", "mr-1");
                content.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, Replace));
                content.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, (string)Loc!["Replace"])));
                content.CloseComponent();
                content.AddMarkupContent(32, "\r\n                ");

                content.OpenComponent<Button>(33);
                content.AddComponentParameter(34, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, KeepBoth));
                content.AddAttribute(36, "ChildContent", (RenderFragment)(text => text.AddContent(37, (string)Loc!["KeepBoth"])));
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
            }));
            // Stores the rendered ModalDialog instance so OpenDialog and CloseDialog can drive it.
            builder.AddComponentReferenceCapture(38, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }
    }
}
