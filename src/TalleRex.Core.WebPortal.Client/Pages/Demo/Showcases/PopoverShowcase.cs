/*
 * Shows the Popover component in two sections of a ShowcaseSection. The first loops over a fixed
 * array of four placements and renders one Popover per entry, each opened by "hover focus". Each
 * of these uses the placement's name as the popover title, as the bold text in its content, and as
 * the label of its primary Button. The second renders a single Popover placed to the right and
 * opened by "click", with a static list as content and a secondary Button as its target. There is
 * no mutable state; the placement array is static and shared by every instance of this component.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Popover;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PopoverShowcase : ComponentBase {
    /// <summary>
    /// Four entries, and their order sets the order in which the popovers render in the row.
    /// Because the array is static, it is built once and reused on every render.
    /// </summary>
    private static readonly PopoverPlacement[] _placements = [
        PopoverPlacement.Top,
        PopoverPlacement.Bottom,
        PopoverPlacement.Left,
        PopoverPlacement.Right
    ];

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "popover");
        __builder.AddComponentParameter(2, "Title", "Popover");
        __builder.AddComponentParameter(3, "IsWip", true);
        __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(5, "Popover with arbitrary HTML content (Bootstrap-based)");
        }
        ));
        __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Placement</h3>\r\n                <span>PopoverPlacement: Auto, Top, Bottom, Left, Right</span></div>\r\n            ");
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "demo-row-spaced");
            // The loop reads this array and never changes it, so every render produces the same
            // four popovers in the same order.
            PopoverPlacement[] placements = _placements;
            // Every iteration reuses sequence numbers 12 through 25. No key is set, so on a later
            // render the popovers are matched to their previous instances by their position in the
            // loop.
            for (int index = 0; index < placements.Length; index++) {
                // Declaring placement inside the loop body gives each iteration its own variable.
                // The fragment lambdas below run later, when Popover renders them, and each one
                // reads the placement captured in its own iteration.
                var placement = placements[index];
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.Popover.Popover>(12);
                // ToString yields the enum member's name, for example "Top" for
                // PopoverPlacement.Top.
                __builder2.AddComponentParameter(13, "PopoverTitle", placement.ToString());
                __builder2.AddComponentParameter(14, "Placement", placement);
                // The trigger is passed as a space-separated string; the click example in the
                // second section passes "click" instead.
                __builder2.AddComponentParameter(15, "Trigger", "hover focus");
                __builder2.AddAttribute(16, "PopoverContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(17, "div");
                    __builder3.AddContent(18, "Popover for ");
                    __builder3.OpenElement(19, "strong");
                    // AddContent with the enum value renders its text form, so the bold text
                    // matches the title set above.
                    __builder3.AddContent(20, placement);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                ));
                __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(22);
                    __builder3.AddComponentParameter(23, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
                    __builder3.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The same captured placement labels the button, so each button shows the
                        // placement its popover uses.
                        __builder4.AddContent(25, placement);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }

            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(26, "\r\n\r\n        ");
            __builder2.OpenElement(27, "div");
            __builder2.AddAttribute(28, "class", "demo-section");
            __builder2.AddMarkupContent(29, "<div class=\"demo-section-header\"><h3>Click trigger</h3>\r\n                <span>Trigger=\"click\" — opens on click instead of hover</span></div>\r\n            ");
            __builder2.OpenElement(30, "div");
            __builder2.AddAttribute(31, "class", "demo-row-spaced");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.Popover.Popover>(32);
            __builder2.AddComponentParameter(33, "PopoverTitle", "Details");
            // A single fixed placement is used here, unlike the loop above.
            __builder2.AddComponentParameter(34, "Placement", TalleRex.Core.WebPortal.Components.Popover.PopoverPlacement.Right);
            __builder2.AddComponentParameter(35, "Trigger", "click");
            __builder2.AddAttribute(36, "PopoverContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The content is static markup, so this popover's body is the same on every
                // render.
                __builder3.AddMarkupContent(37, "<ul class=\"list-unstyled mb-0\"><li>Item one</li>\r\n                            <li>Item two</li>\r\n                            <li>Item three</li></ul>");
            }
            ));
            __builder2.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(39);
                __builder3.AddComponentParameter(40, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary);
                __builder3.AddAttribute(41, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    // This button is only the element the click trigger attaches to; it has no
                    // click handler of its own.
                    __builder4.AddContent(42, "Click me");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
