/*
 * Renders two labelled inputs: a single-line text box for a header name and a multi-line text area
 * for the words to match. Edits flow back to the parent through the HeaderNameChanged and
 * ContentChanged callbacks, which gives two-way binding for HeaderName and Content. Each handler
 * stores the new value on the component first and then raises its callback, so this component's
 * own rendering already shows the edit even if the parent does not re-render it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules
{
   public class HeaderMatchesEditor: Components.FormControls.EditorComponentBase
    {
        [Parameter]
        public string HeaderName { get; set; } = default!;

        [Parameter]
        public EventCallback<string> HeaderNameChanged { get; set; }

        [Parameter]
        public string Content { get; set; } = default!;

        [Parameter]
        public EventCallback<string> ContentChanged { get; set; }



        /// <summary>
        /// Stores the typed name before notifying the parent. If the parent never bound
        /// HeaderNameChanged, the default EventCallback completes without doing anything, and the
        /// value still lives only on this component.
        /// </summary>
        private async Task OnNameChanged(string name)
        {
            HeaderName = name;
            await HeaderNameChanged.InvokeAsync(HeaderName);
        }


        /// <summary>
        /// Works the same way as OnNameChanged, but for the text-area content and the
        /// ContentChanged callback.
        /// </summary>
        private async Task OnContentChanged(string content)
        {
            Content = content;
            await ContentChanged.InvokeAsync(Content);
        }


        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames between renders.
        /// They must stay unique and unchanged across builds, so new frames need new numbers rather
        /// than renumbered old ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<HeaderMatchesEditor>(this, "Label.HeaderName", null));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Components.FormControls.TextInput.TextInput<string>>(3);
                content.AddComponentParameter(4, "Value", HeaderName);
                content.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, OnNameChanged));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            // Puts a line break between the two labelled editors in the markup.
            builder.AddMarkupContent(6, "\r\n");
            builder.OpenComponent<EditorWithLabel>(7);
            builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<HeaderMatchesEditor>(this, "Label.Words", null));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextAreaInput>(10);
                content.AddComponentParameter(11, "T", "string");
                content.AddComponentParameter(12, "Value", Content);
                content.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, OnContentChanged));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
