/*
 * Renders a keyboard-focusable icon for a device table cell, with an optional hover popup. The
 * icon is wrapped in a link only when the model has an Href. A popup block follows only when the
 * model carries a title or at least one message. Danger messages get an extra modifier class.
 * GetIconClass builds the icon's class string from the model's Icon, the text of its ColorStyle
 * and a fixed class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions {
    public class DeviceIconTooltip : ComponentBase {
        /// <summary>
        /// Added as a valueless attribute to every element so the component's scoped stylesheet
        /// rules match them.
        /// </summary>
        private const string CssScope = "b-hbcyjaog7j";

        [Parameter]
        public IconWithPopoverModel IconModel { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "device-icon-tooltip");
            // A tabindex of 0 puts the wrapper div into the keyboard tab order.
            builder.AddAttribute(2, "tabindex", "0");
            builder.AddAttribute(3, CssScope);

            // An empty or null Href, or a null model, gives a bare icon; any other Href wraps the
            // same icon in an anchor.
            if (string.IsNullOrEmpty(IconModel?.Href)) {
                builder.OpenElement(4, "i");
                builder.AddAttribute(5, "class", GetIconClass());
                builder.AddAttribute(6, CssScope);
                builder.CloseElement();
            } else {
                builder.OpenElement(7, "a");
                builder.AddAttribute(8, "href", IconModel.Href);
                builder.AddAttribute(9, CssScope);
                builder.OpenElement(10, "i");
                builder.AddAttribute(11, "class", GetIconClass());
                builder.AddAttribute(12, CssScope);
                builder.CloseElement();
                builder.CloseElement();
            }

            var hasTitle = !string.IsNullOrEmpty(IconModel?.Title);
            var messages = IconModel?.Messages;
            // The popup needs a non-null, non-empty array; when there is neither a title nor
            // messages, no popup element is emitted at all.
            var hasMessages = messages != null && messages.Length > 0;

            if (hasTitle || hasMessages) {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "device-icon-tooltip__popup");
                builder.AddAttribute(15, CssScope);

                if (hasTitle) {
                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "class", "device-icon-tooltip__text");
                    builder.AddAttribute(18, CssScope);
                    builder.AddContent(19, IconModel.Title);
                    builder.CloseElement();
                }

                if (hasMessages) {
                    // Sequence numbers 20 to 23 repeat on each loop pass, which the render tree
                    // builder accepts inside loops.
                    foreach (var message in messages!) {
                        builder.OpenElement(20, "span");
                        // For a danger message the class is "device-icon-tooltip__text
                        // device-icon-tooltip__text--danger"; otherwise it is the base class plus
                        // a trailing space.
                        builder.AddAttribute(21, "class", "device-icon-tooltip__text " + (message.IsDanger ? "device-icon-tooltip__text--danger" : ""));
                        builder.AddAttribute(22, CssScope);
                        builder.AddContent(23, message.Message);
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private string GetIconClass() {
            // With a null model, both Icon and the colour text are null, and the result is "
            // device-icon-tooltip__icon" with two leading spaces.
            var colorStyle = IconModel == null ? null : EnumHelper.GetText(IconModel.ColorStyle);
            return IconModel?.Icon + " " + colorStyle + " device-icon-tooltip__icon";
        }
    }
}
