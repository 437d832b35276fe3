/*
 * Renders a demo page for the AsyncTooltip component inside a ShowcaseSection, handing RenderBody
 * over as that section's Body fragment. RenderBody writes three demo blocks, each framed by an
 * OpenSection/CloseSection pair, in which Button elements are wrapped in AsyncTooltip components
 * fed by delayed fetch delegates. The plain-text and placement blocks share FetchStringAsync,
 * while the template block fetches a TooltipSample record and lays it out through ContentTemplate.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;
    using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

    public class AsyncTooltipShowcase : ComponentBase
    {
        /// <summary>
        /// The order of this array sets the order of the buttons in the Placement block, with one
        /// AsyncTooltip rendered for each of the five entries.
        /// </summary>
        private static readonly TooltipPlacement[] _placements =
            [TooltipPlacement.Auto, TooltipPlacement.Top, TooltipPlacement.Right, TooltipPlacement.Bottom, TooltipPlacement.Left];

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "async-tooltip");
            builder.AddComponentParameter(2, "Title", "AsyncTooltip");
            // Subtitle and Body are RenderFragment values, so they are passed with AddAttribute
            // and an explicit cast, and Body points at the RenderBody method group.
            builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
                subtitle.AddContent(0, "Tooltip that lazily fetches its content on first hover")));
            builder.AddAttribute(4, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            // Each OpenSection must be matched by a CloseSection, because OpenSection leaves both
            // the section div and the button-row div open so that the components in between land
            // inside the row.
            OpenSection(builder, "String data",
                "Fetches a string and renders it directly — no ContentTemplate needed");
            builder.OpenComponent<AsyncTooltip<string>>(10);
            builder.AddComponentParameter(11, "FetchData", (Func<Task<string>>)FetchStringAsync);
            builder.AddAttribute(12, "ChildContent", RenderButton(ButtonStyle.Primary, "Hover me"));
            builder.CloseComponent();
            CloseSection(builder);

            OpenSection(builder, "Custom template",
                "Complex data with ContentTemplate for structured markup");
            builder.OpenComponent<AsyncTooltip<TooltipSample>>(20);
            builder.AddComponentParameter(21, "FetchData", (Func<Task<TooltipSample>>)FetchComplexAsync);
            // This is a curried fragment. Given the fetched TooltipSample, it returns a fragment
            // that writes the title in bold, then a line break, then the detail in a span.
            builder.AddAttribute(22, "ContentTemplate", (RenderFragment<TooltipSample>)(data => content =>
            {
                content.OpenElement(0, "strong");
                content.AddContent(1, data.Title);
                content.CloseElement();
                content.AddMarkupContent(2, "<br />");
                content.OpenElement(3, "span");
                content.AddContent(4, data.Detail);
                content.CloseElement();
            }));
            builder.AddAttribute(23, "ChildContent", RenderButton(ButtonStyle.Success, "Hover for details"));
            builder.CloseComponent();
            CloseSection(builder);

            OpenSection(builder, "Placement",
                "Controls tooltip position via Placement: Auto, Top, Bottom, Left, Right");
            // Every iteration reuses sequence numbers 30 to 33, and within a loop the diff matches
            // the repeated frames by their order.
            foreach (var placement in _placements)
            {
                builder.OpenComponent<AsyncTooltip<string>>(30);
                builder.AddComponentParameter(31, "FetchData", (Func<Task<string>>)FetchStringAsync);
                builder.AddComponentParameter(32, "Placement", placement);
                builder.AddAttribute(33, "ChildContent", RenderButton(ButtonStyle.Primary, placement.ToString()));
                builder.CloseComponent();
            }
            CloseSection(builder);
        }

        private static void OpenSection(RenderTreeBuilder builder, string title, string description)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-section");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "demo-section-header");
            builder.OpenElement(4, "h3");
            builder.AddContent(5, title);
            builder.CloseElement();
            builder.OpenElement(6, "span");
            builder.AddContent(7, description);
            builder.CloseElement();
            builder.CloseElement();

            // This div stays open on purpose; CloseSection closes it first and then closes the
            // outer demo-section div.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "demo-button-row");
        }

        private static void CloseSection(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The returned lambda captures style and text, so each call yields its own fragment, and
        /// nothing is written until that fragment is invoked.
        /// </summary>
        private static RenderFragment RenderButton(ButtonStyle style, string text) => builder =>
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Style", style);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, text)));
            builder.CloseComponent();
        };

        private static async Task<string> FetchStringAsync()
        {
            // The 600 ms delay makes the fetch take visible time before the fixed string comes
            // back.
            await Task.Delay(600);
            return "Loaded asynchronously!";
        }

        private static async Task<TooltipSample> FetchComplexAsync()
        {
            await Task.Delay(600);
            return new TooltipSample("Server status", "All systems operational");
        }

        /// <summary>
        /// Used only in this showcase, as the generic argument of the second AsyncTooltip and as
        /// the input to its ContentTemplate.
        /// </summary>
        private sealed record TooltipSample(string Title, string Detail);
    }
}
