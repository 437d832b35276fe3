/*
 * Shows a list of typed messages as a box of items, each with an icon, sanitized text and, when an
 * exception or extended text is present, a hidden details panel toggled through Bootstrap collapse
 * attributes. Messages start as the DefaultMessages parameter, copied once at initialization, and
 * are then replaced by ShowMessage, ShowErrorMessage or ShowSuccess, or cleared by Hide; each of
 * these calls StateHasChanged. Nothing renders until Visible is true and Messages is non-null.
 * Hash-derived ids tie each header to its panel and each panel to the box.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using System;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.Resources;

namespace TalleRex.Core.WebPortal.Components.FormControls.MessageBox
{
    /// <summary>
    /// 
    /// </summary>
    public class MessageBox : ComponentBase
    {
        private const string CssScope = "b-4p4h4n4zzp";

        /// <summary>
        /// Set once in OnInitialized and used both as the box id and as the prefix of each details
        /// panel id, so panels can name the box as their collapse parent.
        /// </summary>
        private string _id;
        private DefaultHtmlSanitizer _defaultHtmlSanitizer;

        #region Properties

        private DefaultHtmlSanitizer DefaultHtmlSanitizer
        {
            get
            {
                _defaultHtmlSanitizer ??= new DefaultHtmlSanitizer();

                return _defaultHtmlSanitizer;
            }
        }

        [Parameter]
        public string Class { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [Parameter]
        public bool Visible { get; set; }

        [Parameter]
        public MessageBoxMessage[] DefaultMessages { get; set; }

        /// <summary>
        /// Not a parameter: it holds what is actually rendered, so ShowMessage and Hide can change
        /// it without the parent passing new values.
        /// </summary>
        public MessageBoxMessage[] Messages { get; set; }

        #endregion

        protected override void OnInitialized()
        {
            _id = $"messageBox{GetHashCode()}";
            // Runs only on first initialization, so later changes the parent makes to
            // DefaultMessages do not replace Messages.
            Messages = DefaultMessages;
        }

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // An empty array passes this check and renders an empty outer div.
            if (!Visible || Messages == null)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "cynedex-msgbox " + Class);
            builder.AddAttribute(2, "id", _id);
            builder.AddAttribute(3, CssScope);

            foreach (var message in Messages)
            {
                // The same id goes into the header's data-target and the panel's id, which is how
                // the collapse toggle finds its panel.
                var detailsId = $"{_id}-{message.GetHashCode()}";
                var hasDetails = message.Exception != null || message.ExtendedMessage != null;

                // Sequence numbers inside the loop repeat for every message; the renderer accepts
                // this because they mark source positions, not element identity.
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "cynedex-msgbox__item cynedex-msgbox__item--" + MessageVariant(message.Type));
                builder.AddAttribute(6, CssScope);

                builder.OpenElement(7, "a");
                builder.AddAttribute(8, "href", "javascript:void(0);");
                builder.AddAttribute(9, "class", "cynedex-msgbox__header");
                builder.AddAttribute(10, "data-toggle", "collapse");
                builder.AddAttribute(11, "data-target", "#" + detailsId);
                builder.AddAttribute(12, "aria-expanded", "false");
                builder.AddAttribute(13, CssScope);

                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", "cynedex-msgbox__icon");
                builder.AddAttribute(16, CssScope);
                builder.OpenElement(17, "i");
                builder.AddAttribute(18, "class", MessageIcon(message.Type));
                builder.AddAttribute(19, CssScope);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(20, "\r\n                    ");

                builder.OpenElement(21, "span");
                builder.AddAttribute(22, "class", "cynedex-msgbox__text");
                builder.AddAttribute(23, CssScope);
                // The text goes through the sanitizer and is then emitted as raw markup rather
                // than escaped, so HTML in Message renders as HTML.
                builder.AddContent(24, new MarkupString(DefaultHtmlSanitizer.Sanitize(message.Message)));
                builder.CloseElement();

                if (hasDetails)
                {
                    // Because this is a raw markup string, the scope attribute must be
                    // interpolated into each tag by hand instead of being added with AddAttribute.
                    builder.AddMarkupContent(25,
                        $"<span class=\"cynedex-msgbox__toggle\" {CssScope}>" +
                        $"<span class=\"collapsed-reveal\" {CssScope}><i class=\"brilalin-cross\" {CssScope}></i></span>\r\n                            " +
                        $"<span class=\"collapsed-hidden\" {CssScope}><i class=\"brilalin-plus\" {CssScope}></i></span></span>");
                }

                builder.CloseElement();

                if (hasDetails)
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "id", detailsId);
                    builder.AddAttribute(28, "class", "collapse");
                    // data-parent ties every panel to this box, so under Bootstrap's collapse
                    // behavior opening one panel closes any other open panel in the same box.
                    builder.AddAttribute(29, "data-parent", "#" + _id);
                    builder.AddAttribute(30, CssScope);

                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "cynedex-msgbox__body");
                    builder.AddAttribute(33, CssScope);
                    // The cast to object selects the overload that renders the exception's
                    // ToString text, escaped like ordinary content; ExtendedMessage below is
                    // escaped too, unlike Message.
                    builder.AddContent(34, (object)message.Exception);
                    builder.AddMarkupContent(35, "\r\n                            ");
                    builder.AddContent(36, message.ExtendedMessage);
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private string MessageVariant(MessageBoxType type)
        {
            // Maps the type to the CSS modifier suffix; Error becomes danger and any value not
            // listed falls back to info.
            return type switch
            {
                MessageBoxType.Success => "success",
                MessageBoxType.Warning => "warning",
                MessageBoxType.Error => "danger",
                _ => "info",
            };
        }

        private string MessageIcon(MessageBoxType type)
        {
            return type switch
            {
                MessageBoxType.Success => "brilalin-check",
                MessageBoxType.Warning => "brilalin-bell-attention",
                MessageBoxType.Error => "brilalin-cross",
                _ => "brilalin-info-circle",
            };
        }

        /// <summary>
        /// Replaces the whole list rather than appending to it. Visible is a parameter, so a later
        /// parameter update from the parent can set it back.
        /// </summary>
        public void ShowMessage(params MessageBoxMessage[] messages)
        {
            Messages = messages;
            Visible = true;
            StateHasChanged();
        }

        public void ShowMessage(MessageBoxType messageBoxType, string message, string extendedMessage = null)
        {
            ShowMessage(new MessageBoxMessage()
            {
                Type = messageBoxType,
                Message = message,
                ExtendedMessage = extendedMessage,
                Exception = null
            });
        }

        /// <summary>
        /// Without a message, a generic failure text is shown with the exception as details.
        /// </summary>
        public void ShowErrorMessage(string message = null, Exception exception = null)
        {
            // An exception on its own makes the item expandable, with the exception text as its
            // details.
            ShowMessage(new MessageBoxMessage()
            {
                Type = MessageBoxType.Error,
                Message = message ?? Resources.Messages.RequestFailed,
                Exception = exception
            });
        }

        public void ShowSuccess(string message = null)
        {
            ShowMessage(MessageBoxType.Success, message ?? Resources.Messages.RequestComplete, null);
        }

        public void Hide()
        {
            // Clearing Messages makes BuildRenderTree return before emitting anything, even if
            // Visible is later set true again without new messages.
            Messages = null;
            Visible = false;
            StateHasChanged();
        }

        #endregion
    }

}
