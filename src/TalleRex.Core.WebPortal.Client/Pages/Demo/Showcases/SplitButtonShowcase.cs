/*
 * Builds a demo page for SplitButton by writing the render tree by hand. BuildRenderTree wraps
 * RenderBody in a ShowcaseSection, and RenderBody lays out four titled sections through
 * AddSection. Each sample in those sections is built with AddSplitButton and AddMenuOption. Some
 * samples have click handlers that call Track, which updates three fields that RenderEventLog
 * reads back in the last section. The callbacks are created with this component as their receiver,
 * so each handled click re-renders the component and refreshes the log.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class SplitButtonShowcase : ComponentBase
    {
        /// <summary>
        /// _lastSource, _lastTime and _clickCount are written together, and only by Track; a null
        /// _lastSource is how RenderEventLog knows that no tracked click has happened yet.
        /// </summary>
        private string? _lastSource;
        private DateTime? _lastTime;
        private int _clickCount = 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can diff frames across
            // re-renders; the helpers below can reuse small numbers only because each one wraps
            // its output in a region.
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "split-button");
            builder.AddComponentParameter(2, "Title", "SplitButton");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle =>
                subtitle.AddContent(0, "Primary action paired with a chevron-triggered menu of secondary actions")));
            // RenderBody is passed as a method group converted to RenderFragment, so it runs each
            // time ShowcaseSection renders Body and reads the field values current at that moment.
            builder.AddComponentParameter(4, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            // Every sample here passes a mainSource and tracked menu options, so clicks feed the
            // event log; for example, the Primary main area logs "Primary main" and its first menu
            // item logs "Send Report".
            AddSection(builder, 0, "Styles", "Same ButtonStyle set as Button", "demo-button-row", row =>
            {
                AddSplitButton(row, 0, ButtonStyle.Primary, "Primary", menu =>
                {
                    AddMenuOption(menu, 0, "Send Report", true, "brilalin-airplane");
                    AddMenuOption(menu, 1, "Import", true, "brilalin-download-arrow");
                }, iconClass: "brilalin-plus", mainSource: "Primary main");

                AddSplitButton(row, 1, ButtonStyle.Secondary, "Default", menu =>
                {
                    AddMenuOption(menu, 0, "Option A", true);
                    AddMenuOption(menu, 1, "Option B", true);
                }, mainSource: "Default main");

                AddSplitButton(row, 2, ButtonStyle.Danger, "Delete", menu =>
                {
                    AddMenuOption(menu, 0, "Delete only", true);
                    AddMenuOption(menu, 1, "Delete with backups", true);
                }, iconClass: "brilalin-trash", mainSource: "Delete main");
            });

            // These samples pass no mainSource and only untracked options, so clicking them leaves
            // the event log unchanged; only Size differs, and the middle sample omits it so the
            // component's own default applies.
            AddSection(builder, 1, "Sizes", "ButtonSize.Compact, default and ButtonSize.Large", "demo-button-row demo-button-row-center", row =>
            {
                AddSplitButton(row, 0, ButtonStyle.Primary, "Compact", menu =>
                {
                    AddMenuOption(menu, 0, "Option A", false);
                    AddMenuOption(menu, 1, "Option B", false);
                }, size: ButtonSize.Compact);

                AddSplitButton(row, 1, ButtonStyle.Primary, "Default", menu =>
                {
                    AddMenuOption(menu, 0, "Option A", false);
                    AddMenuOption(menu, 1, "Option B", false);
                });

                AddSplitButton(row, 2, ButtonStyle.Primary, "Large", menu =>
                {
                    AddMenuOption(menu, 0, "Option A", false);
                    AddMenuOption(menu, 1, "Option B", false);
                }, size: ButtonSize.Large);
            });

            // Passing mainClickable false makes AddSplitButton send MainClickable=false; with no
            // mainSource and only untracked options, nothing in this section reaches Track.
            AddSection(builder, 2, "Menu only", "MainClickable=\"false\" — main area renders but doesn't fire OnMainClick", "demo-button-row", row =>
            {
                AddSplitButton(row, 0, ButtonStyle.Secondary, "Actions", menu =>
                {
                    AddMenuOption(menu, 0, "Export CSV", false);
                    AddMenuOption(menu, 1, "Export XLSX", false);
                    AddMenuOption(menu, 2, "Export PDF", false);
                }, mainClickable: false);
            });

            // RenderEventLog is the section content, so it is evaluated again on each render after
            // Track changes the fields.
            AddSection(builder, 3, "Event log", "Live readout of OnMainClick and menu-item clicks across all samples above", "demo-form", RenderEventLog);
        }

        private void RenderEventLog(RenderTreeBuilder builder)
        {
            // Track sets all three fields at once, so once _lastSource is non-null, _lastTime is
            // also set and the else branch can read it.
            if (_lastSource is null)
            {
                // The empty branch uses sequence 0 and the filled branch uses 1 to 5, so the diff
                // treats the two as distinct frames when the view switches between them.
                builder.AddMarkupContent(0,
                    "<div class=\"demo-result-empty\"><i class=\"brilalin-airplane\"></i>\n" +
                    "<div><strong>No clicks yet</strong>\n" +
                    "<span>Click any <em>SplitButton</em> main area or pick a menu item — the event will appear here.</span></div></div>");
            }
            else
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "demo-result-filled");
                AddResultRow(builder, 3, "Source", _lastSource);
                // Time is local wall-clock time from DateTime.Now; for example, a click at
                // 14:05:09 shows "14:05:09".
                AddResultRow(builder, 4, "Time", _lastTime?.ToString("HH:mm:ss"));
                AddResultRow(builder, 5, "Total clicks", _clickCount.ToString());
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Each optional argument becomes a component parameter only when it is actually given:
        /// Size and IconClass when set, OnMainClick when mainSource is non-null, and MainClickable
        /// only when false. Otherwise SplitButton's own defaults apply.
        /// </summary>
        private void AddSplitButton(RenderTreeBuilder builder, int sequence, ButtonStyle style, string text, RenderFragment menu,
            ButtonSize? size = null, string? iconClass = null, string? mainSource = null, bool mainClickable = true)
        {
            // The region gives this call its own sequence space, so several calls under one parent
            // can use inner numbers 0 to 7 without clashing; the caller's sequence tells sibling
            // buttons apart.
            builder.OpenRegion(sequence);
            builder.OpenComponent<SplitButton>(0);
            builder.AddComponentParameter(1, "Style", style);
            if (size.HasValue)
                builder.AddComponentParameter(2, "Size", size.Value);
            if (iconClass is not null)
                builder.AddComponentParameter(3, "IconClass", iconClass);
            // The property pattern copies the non-null mainSource into source, which the lambda
            // captures so that a click logs that label.
            if (mainSource is { } source)
                builder.AddComponentParameter(4, "OnMainClick", EventCallback.Factory.Create(this, () => Track(source)));
            if (!mainClickable)
                builder.AddComponentParameter(5, "MainClickable", false);
            // ChildContent is a fragment that writes only the plain text label.
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.AddComponentParameter(7, "MenuContent", menu);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one div option for a SplitButton menu. When tracked is true, its onclick calls
        /// Track with the option's own text, so the log shows, for example, "Import"; when false,
        /// the div gets no handler.
        /// </summary>
        private void AddMenuOption(RenderTreeBuilder builder, int sequence, string text, bool tracked, string? iconClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "actions-option");
            if (tracked)
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Track(text)));
            if (iconClass is not null)
            {
                builder.OpenElement(3, "i");
                builder.AddAttribute(4, "class", iconClass);
                builder.CloseElement();
            }
            builder.AddContent(5, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes one label/value pair as two spans inside a demo-result-row div; value may be
        /// null, as when _lastTime has no value.
        /// </summary>
        private static void AddResultRow(RenderTreeBuilder builder, int sequence, string label, string? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-result-row");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "demo-result-label");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "demo-result-value");
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Produces a demo-section div with a header (an h3 title and a span description) followed
        /// by a content div styled by contentClass, into which the content fragment is rendered.
        /// </summary>
        private static void AddSection(RenderTreeBuilder builder, int sequence, string title, string description, string contentClass, RenderFragment content)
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
            builder.AddAttribute(9, "class", contentClass);
            builder.AddContent(10, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Called only from click callbacks. _clickCount counts every tracked main-area or menu
        /// click across all samples, while _lastSource and _lastTime keep only the most recent one.
        /// </summary>
        private void Track(string source)
        {
            _lastSource = source;
            _lastTime = DateTime.Now;
            _clickCount++;
        }
    }
}
