/*
 * Renders a static demo of StaticInfoCard. BuildRenderTree wraps RenderBody in a ShowcaseSection,
 * and RenderBody lays out four sections through AddSection, each filled with cards from AddCard.
 * No state is kept and no events are wired, so every render produces the same tree. Values are
 * passed as preformatted strings, including one null to show the empty case.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class StaticInfoCardShowcase : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "static-info-card");
            builder.AddComponentParameter(2, "Title", "StaticInfoCard");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle =>
                subtitle.AddContent(0, "Compact title + value tile (value is rendered with a leading currency symbol)")));
            // RenderBody is static because it reads no instance state; the method group converts
            // to a RenderFragment for the Body parameter.
            builder.AddComponentParameter(4, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private static void RenderBody(RenderTreeBuilder builder)
        {
            AddSection(builder, 0, "Single card", "Default rendering with title and value", row =>
            {
                AddCard(row, 0, "Total revenue", "12,540.00");
            });

            // Each AddCard call gets its own sequence, 0 to 3, so the four sibling regions stay
            // distinct in the diff.
            AddSection(builder, 1, "In a row", "Multiple cards aligned side-by-side — typical dashboard usage", row =>
            {
                AddCard(row, 0, "Today", "540.00");
                AddCard(row, 1, "This week", "3,210.00");
                AddCard(row, 2, "This month", "12,540.00");
                AddCard(row, 3, "This year", "178,920.00");
            });

            AddSection(builder, 2, "Long content", "Behaviour with a long title and a high-precision value", row =>
            {
                AddCard(row, 0, "Average outstanding balance for active customers", "9,876,543.21");
            });

            // Value is passed explicitly as null rather than omitted, so the card receives a null
            // Value parameter.
            AddSection(builder, 3, "Empty value", "Renders only the currency symbol when Value is null", row =>
            {
                AddCard(row, 0, "Pending charges", null);
            });
        }

        /// <summary>
        /// Wraps one StaticInfoCard in a region keyed by sequence, so repeated calls can reuse
        /// inner sequence numbers 0 to 2; Value is always sent, even when it is null.
        /// </summary>
        private static void AddCard(RenderTreeBuilder builder, int sequence, string title, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<StaticInfoCard>(0);
            builder.AddComponentParameter(1, "Title", title);
            builder.AddComponentParameter(2, "Value", value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Lays out a demo-section with an h3 title and a span description in the header. The
        /// content div always gets the demo-button-row class, so every section, including the
        /// single-card ones, lays out its cards as a row.
        /// </summary>
        private static void AddSection(RenderTreeBuilder builder, int sequence, string title, string description, RenderFragment content)
        {
            builder.OpenRegion(sequence);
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
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "demo-button-row");
            builder.AddContent(10, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
