/*
 * Renders a modal shell with a header (title, optional icon, Header fragment, close button), a
 * body, and an optional footer with OK and Cancel buttons, and opens and closes it through script
 * calls on the captured root element. OpenDialog hands the script the element, a .NET object
 * reference and the backdrop and escape settings, and the script can call back OnClosedJs, which
 * raises OnClosed. The OK handler keeps an in-process flag that blocks repeat clicks while its
 * callback runs and is shown as the OK button's loading state. OpenDialog and Close use the
 * element reference captured during rendering, so they belong after the component has rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    [InnerJsVersion("1.3.3")]
    public class ModalDialog : ComponentBase, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// A new GUID in N format (32 hex digits, no hyphens) for each instance keeps the heading
        /// id unique when several dialogs share a page, so aria-labelledby points at the right
        /// heading.
        /// </summary>
        private readonly string _titleElementId = $"modal-title-{Guid.NewGuid():N}";
        /// <summary>
        /// Set by the element reference capture on each render of the root div and passed to every
        /// script call as the dialog element.
        /// </summary>
        private ElementReference _modalJsElement;
        /// <summary>
        /// True while the OK callback is awaited; it rejects further OK clicks and drives the OK
        /// button's IsLoading. SetInProcess can also set it from outside.
        /// </summary>
        private bool _inProcess;
        private DotNetObjectReference<ModalDialog>? _dotNetObjRef;

        /// <summary>
        /// Created on first access and reused afterwards, so the script always gets the same handle
        /// to this instance; Dispose releases it and nulls the field, after which another access
        /// would create a fresh one.
        /// </summary>
        private DotNetObjectReference<ModalDialog> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);

        /// <summary>
        /// Nests root, dialog, content, header and body divs; the three CloseElement calls at the
        /// end close content, dialog and root in that order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Each optional class becomes an empty string when off, so the class value can contain
            // runs of spaces, which browsers ignore.
            builder.AddAttribute(1, "class", $"modal fade {(IsTransparent ? "modal-transparent" : "")} {(IsModalAlert ? "modal-alert" : "")}");
            builder.AddAttribute(2, "tabindex", "-1");
            builder.AddAttribute(3, "role", "dialog");
            builder.AddAttribute(4, "aria-hidden", "true");
            builder.AddAttribute(5, "data-keyboard", CloseOnEscape ? "true" : "false");
            // A null attribute value makes Blazor omit the attribute, so the dialog is labelled by
            // its heading only when Title has visible text; the h4 gets the id either way.
            builder.AddAttribute(6, "aria-labelledby", string.IsNullOrWhiteSpace(Title) ? null : _titleElementId);
            builder.AddElementReferenceCapture(7, __value => _modalJsElement = __value);
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", $"modal-dialog {(Centered ? "modal-dialog-centered" : "")}");
            builder.AddAttribute(10, "role", "document");
            builder.AddAttribute(11, "style", $"max-width: {Width}");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "modal-content");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", $"modal-header {(JustifyAllCenter ? "text-center" : "")}");
            builder.OpenElement(16, "h4");
            builder.AddAttribute(17, "id", _titleElementId);
            builder.AddAttribute(18, "class", $"modal-title {(JustifyAllCenter ? "w-100" : "")}");

            // The icon element is emitted for any non-empty class, including a whitespace-only
            // one.
            if (!string.IsNullOrEmpty(TitleIconClass))
            {
                builder.OpenElement(19, "i");
                builder.AddAttribute(20, "class", $"mr-2 {TitleIconClass}");
                builder.CloseElement();
            }

            builder.AddContent(21, Title);
            builder.CloseElement();

            builder.AddMarkupContent(22, "\r\n                ");
            builder.AddContent(23, Header);

            // The close button is always in the DOM; ShowCloseButton false only hides it with
            // d-none.
            var closeButtonClass = ShowCloseButton ? "" : "d-none";

            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "type", "button");
            builder.AddAttribute(26, "class", $"close {closeButtonClass}");
            // True renders a bare disabled attribute and false omits it; when disabled,
            // data-dismiss is null and also omitted, so the button carries no dismiss marker.
            builder.AddAttribute(27, "disabled", CloseButtonDisabled);
            builder.AddAttribute(28, "data-dismiss", CloseButtonDisabled ? null : "modal");
            builder.AddAttribute(29, "aria-label", "Close");
            builder.AddMarkupContent(30, "<span aria-hidden=\"true\"><i class=\"fal fa-times\"></i></span>");
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(31, "\r\n            ");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", $"modal-body {(JustifyAllCenter ? "justify-content-center" : "")} {(Scrollable ? "custom-scrollbar" : "")}");
            builder.AddAttribute(34, "style", Scrollable ? "max-height: 80vh; overflow-y: auto" : "");

            // The MessageBox child and its reference capture exist only while ShowMessageBox is
            // true; nothing in this class resets the MessageBox property, so it stays null until a
            // render with ShowMessageBox true.
            if (ShowMessageBox)
            {
                builder.OpenComponent<MessageBox.MessageBox>(35);
                builder.AddComponentReferenceCapture(36, __value => MessageBox = (MessageBox.MessageBox)__value);
                builder.CloseComponent();
            }

            builder.AddContent(37, ChildContent);
            builder.CloseElement();

            // The footer div is emitted only if at least one of the two buttons is shown.
            if (ShowOkButton || ShowCancelButton)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", $"modal-footer {(JustifyAllCenter ? "justify-content-center" : "")} {FooterClass}");

                if (ShowOkButton)
                {
                    builder.OpenComponent(40, typeof(Button.Button));
                    builder.AddComponentParameter(41, "Style", OkButtonStyle);
                    builder.AddComponentParameter(42, "Class", ButtonClass);
                    builder.AddComponentParameter(43, "IconClass", OkButtonIconClass);
                    builder.AddComponentParameter(44, "Disabled", OkButtonDisabled);
                    // OK clicks go through OnOkButtonClickInternal rather than straight to
                    // OnOkButtonClick, so the disabled, in-process and handler checks run first.
                    builder.AddComponentParameter(45, nameof(Button.Button.OnClick), EventCallback.Factory.Create(this, OnOkButtonClickInternal));
                    builder.AddComponentParameter(46, nameof(Button.Button.IsLoading), _inProcess);
                    builder.AddComponentParameter(47, nameof(Button.Button.Access), SaveAccess);
                    // The dismiss marker is modal only when CloseOnOk is on and OK is enabled;
                    // otherwise an empty string is passed. Cancel below checks only CloseOnCancel,
                    // not its disabled state.
                    builder.AddComponentParameter(48, "data-dismiss", CloseOnOk && !OkButtonDisabled ? "modal" : "");
                    builder.AddAttribute(49, nameof(Button.Button.ChildContent), (RenderFragment)(__builder2 =>
                    {
                        // The localized OK text is used only when OkButtonCaption is null; an
                        // empty caption is kept as given.
                        __builder2.AddContent(50, OkButtonCaption ?? Localize["OK"]);
                    }));
                    builder.CloseComponent();
                }

                if (ShowCancelButton)
                {
                    builder.OpenComponent(51, typeof(Button.Button));
                    builder.AddComponentParameter(52, "Style", CancelButtonStyle);
                    builder.AddComponentParameter(53, "Class", ButtonClass);
                    builder.AddComponentParameter(54, "Disabled", CancelButtonDisabled);
                    builder.AddComponentParameter(55, nameof(Button.Button.Access), CancelAccess);
                    builder.AddComponentParameter(56, nameof(Button.Button.OnClick), EventCallback.Factory.Create(this, OnCancelButtonClickInternal));
                    builder.AddComponentParameter(57, "data-dismiss", CloseOnCancel ? "modal" : "");
                    builder.AddAttribute(58, nameof(Button.Button.ChildContent), (RenderFragment)(__builder2 =>
                    {
                        __builder2.AddContent(59, CancelButtonCaption ?? Localize["Cancel"]);
                    }));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Assigned by the component reference capture when ShowMessageBox renders the message box,
        /// so it can be read only after such a render.
        /// </summary>
        public MessageBox.MessageBox? MessageBox { get; private set; }

        // Parameters.

        [Parameter] public bool IsModalAlert { get; set; }

        [Parameter] public bool ShowMessageBox { get; set; }

        [Parameter] public bool CloseButtonDisabled { get; set; }

        [Parameter] public string? TitleIconClass { get; set; }

        [Parameter] public string? Title { get; set; }

        [Parameter] public RenderFragment? Header { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? BackdropClass { get; set; }

        [Parameter] public EventCallback OnOkButtonClick { get; set; }

        [Parameter] public bool IsTransparent { get; set; }

        [Parameter] public EventCallback OnCancelButtonClick { get; set; }

        [Parameter] public string? OkButtonCaption { get; set; }

        [Parameter] public string? OkButtonIconClass { get; set; }

        [Parameter] public bool OkButtonDisabled { get; set; }

        [Parameter] public string? CancelButtonCaption { get; set; }

        [Parameter] public bool CancelButtonDisabled { get; set; }

        [Parameter] public EventCallback OnClosed { get; set; }

        [Parameter] public bool ShowCloseButton { get; set; } = true;

        [Parameter] public bool ShowCancelButton { get; set; } = true;

        [Parameter] public bool ShowOkButton { get; set; } = true;

        [Parameter] public bool JustifyAllCenter { get; set; }

        [Parameter] public string? ButtonClass { get; set; }

        [Parameter] public string? FooterClass { get; set; }
        
        [Parameter] public string Width { get; set; } = "600px";
        
        [Parameter] public bool CloseOnOk { get; set; } = true;

        [Parameter] public bool CloseOnCancel { get; set; } = true;

        [Parameter] public bool CloseOnBackdropClick { get; set; } = true;

        [Parameter] public bool CloseOnEscape { get; set; } = true;
        
        [Parameter] public bool Centered { get; set; }

        [Parameter] public bool Scrollable { get; set; }

        [Parameter] public ButtonStyle OkButtonStyle { get; set; } = ButtonStyle.Primary;

        [Parameter] public ButtonStyle CancelButtonStyle { get; set; } = ButtonStyle.OutlineSecondary;

        [Parameter] public bool CloseByCss { get; set; }

        /// <summary>
        /// SaveAccess defaults to View and goes to the OK button's Access; CancelAccess defaults to
        /// null and goes to the Cancel button.
        /// </summary>
        [Parameter] public AuthAccessType? SaveAccess { get; set; } = AuthAccessType.View;

        [Parameter] public AuthAccessType? CancelAccess { get; set; }

        // Services.

        [Inject] private IInnerJS<ModalDialog> Js { get; set; } = default!;

        [Inject] private IStringLocalizer<ModalDialog> Localize { get; set; } = default!;

        // Methods.

        public async Task OpenDialog() => await Js.InnerInvokeVoidAsync("Open", _modalJsElement, DotNetObjRef, CloseOnBackdropClick, CloseOnEscape, BackdropClass);

        /// <summary>
        /// Sends the element and CloseByCss to the script's Close; unlike opening, no object
        /// reference is passed.
        /// </summary>
        public Task Close() => Js.InnerInvokeVoidAsync("Close", _modalJsElement, CloseByCss);

        /// <summary>
        /// Called from script when the dialog closes; raises OnClosed, which completes without
        /// effect when no handler is bound.
        /// </summary>
        [JSInvokable]
        public Task OnClosedJs() => OnClosed.InvokeAsync();

        /// <summary>
        /// Sets the OK button's disabled state imperatively and re-renders; if the parent also
        /// binds OkButtonDisabled, its next parameter set replaces this value.
        /// </summary>
        public void SetOkButtonDisabled(bool disabled)
        {
            OkButtonDisabled = disabled;
            StateHasChanged();
        }

        /// <summary>
        /// Marks the dialog busy from outside, for work not run inside OnOkButtonClick;
        /// StateHasChanged re-renders so the OK button's loading state follows.
        /// </summary>
        public void SetInProcess(bool inProcess)
        {
            _inProcess = inProcess;
            StateHasChanged();
        }

        /// <summary>
        /// Releases the callback reference as Dispose does, then the script module.
        /// </summary>
        ValueTask IAsyncDisposable.DisposeAsync()
        {
            ((IDisposable)this).Dispose();
            return Js.DisposeAsync();
        }

        /// <summary>
        /// Releases the .NET object reference; a second call finds the field null and does nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            _dotNetObjRef?.Dispose();
            _dotNetObjRef = null;
        }

        // Handlers.

        private async Task OnOkButtonClickInternal()
        {
            // Returns without effect when OK is disabled, an earlier click is still being handled,
            // or no handler is bound; the in-process flag is not touched in those cases.
            if (OkButtonDisabled || _inProcess || !OnOkButtonClick.HasDelegate)
            {
                return;
            }

            // Set before the await, so a click arriving during the callback sees it and returns.
            // Because the callback is bound with this as receiver, the component re-renders after
            // the synchronous part and again on completion, showing the loading state meanwhile.
            _inProcess = true;

            try
            {
                await OnOkButtonClick.InvokeAsync();
            }
            finally
            {
                // Reset in finally, so a throwing callback does not leave OK blocked.
                _inProcess = false;
            }
        }

        private Task OnCancelButtonClickInternal()
        {
            // Cancel has no disabled or in-process check; it only skips when no handler is bound.
            if (!OnCancelButtonClick.HasDelegate)
            {
                return Task.CompletedTask;
            }

            return OnCancelButtonClick.InvokeAsync();
        }
    }
}
