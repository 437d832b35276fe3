/*
 * Renders a demo section that shows the Tabs and NavTabs components side by side, each tied to its
 * own selection state. BuildRenderTree wraps everything in a ShowcaseSection whose Body fragment
 * is BuildBody. BuildBody emits a Tabs component filled by the AddTab and AddTabPanel helpers,
 * then a NavTabs component fed by NavTabSamples. SetSelectedTab and SetSelectedNavTab only update
 * the backing properties. The callbacks are created with this component as receiver, so Blazor
 * re-renders it and the new selection flows back into the parameters.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Components.Tabs;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Showcase for Tabs and NavTabs components.
    /// </summary>
    public class TabsShowcase : ComponentBase
    {
        /// <summary>
        /// Ids used by the selection properties, by each Tab and its TabPanel, and as the targets
        /// of the NavTabs text mapping.
        /// </summary>
        private static class DemoTabs
        {
            public const string Overview = "overview";
            public const string Activity = "activity";
            public const string Settings = "settings";
        }
        /// <summary>
        /// Passed to Tabs as SelectedTabId and replaced only by SetSelectedTab, so together they
        /// form a two-way binding.
        /// </summary>
        private string SelectedTabId { get; set; } = DemoTabs.Overview;

        // NavTabs specific state/data
        private string SelectedNavTabId { get; set; } = DemoTabs.Overview;

        /// <summary>
        /// The array is built anew on every read, so each render gets fresh items whose IsActive
        /// reflects the current SelectedNavTabId. Exactly one item is active, because that id is
        /// only ever set to one of the three constants.
        /// </summary>
        private NavTabItem[] NavTabSamples => new[]
        {
            new NavTabItem { Text = "General", Url = "javascript: void(0);", IsActive = SelectedNavTabId == DemoTabs.Overview },
            new NavTabItem { Text = "Billing", Url = "javascript: void(0);", IsActive = SelectedNavTabId == DemoTabs.Activity },
            new NavTabItem { Text = "Automation", Url = "javascript: void(0);", IsActive = SelectedNavTabId == DemoTabs.Settings }
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "tabs");
            builder.AddComponentParameter(2, "Title", "Tabs");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddContent(4, "Shared Tabs and NavTabs components")));
            builder.AddComponentParameter(5, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder body)
        {
            // ----------------------- SHARED TABS -----------------------
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Tabs</h3>\r\n                <span>Component tabs with active content panel</span></div>");
            body.OpenElement(9, "div");
            body.AddAttribute(10, "class", "demo-tabs-preview");
            body.OpenComponent<Tabs<string>>(11);
            body.AddComponentParameter(12, "SelectedTabId", SelectedTabId);
            body.AddComponentParameter(13, "SelectedTabIdChanged", EventCallback.Factory.Create<string>(this, SetSelectedTab));
            body.AddComponentParameter(14, "EnableMobileMode", (bool?)true);
            // Tab items step by four because AddTab uses sequence through sequence+3, so Overview
            // takes 16 to 19 and Activity starts at 20.
            body.AddComponentParameter(15, "Items", (RenderFragment)(items =>
            {
                AddTab(items, 16, DemoTabs.Overview, "Overview");
                AddTab(items, 20, DemoTabs.Activity, "Activity");
                AddTab(items, 24, DemoTabs.Settings, "Settings");
            }));
            // Panels step by two because AddTabPanel uses sequence and sequence+1, giving 29–30,
            // 31–32 and 33–34, which stays below the NavTabs section starting at 40.
            body.AddComponentParameter(28, "Content", (RenderFragment)(panels =>
            {
                AddTabPanel(panels, 29, DemoTabs.Overview);
                AddTabPanel(panels, 31, DemoTabs.Activity);
                AddTabPanel(panels, 33, DemoTabs.Settings);
            }));
            body.CloseComponent();
            body.CloseElement();
            body.CloseElement();

            // ----------------------- NAVTABS -----------------------
            body.OpenElement(40, "div");
            body.AddAttribute(41, "class", "demo-section");
            body.AddMarkupContent(42, "<div class=\"demo-section-header\"><h3>NavTabs</h3>\r\n                <span>Navigation-only tab list</span></div>");
            body.OpenElement(43, "div");
            body.AddAttribute(44, "class", "demo-tabs-preview");
            body.OpenComponent<NavTabs>(45);
            body.AddComponentParameter(46, "Items", NavTabSamples);
            body.AddComponentParameter(47, "OnTabSelected", EventCallback.Factory.Create<NavTabItem>(this, SetSelectedNavTab));
            body.CloseComponent();
            body.CloseElement();
            body.CloseElement();
        }

        /// <summary>
        /// Emits one Tab that takes four consecutive sequence numbers starting at sequence, with
        /// the label rendered inside its ChildContent fragment.
        /// </summary>
        private static void AddTab(RenderTreeBuilder builder, int sequence, string id, string text)
        {
            builder.OpenComponent<Tab<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Id", id);
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a TabPanel with only its Id set, using two sequence numbers; no content fragment
        /// is supplied here.
        /// </summary>
        private static void AddTabPanel(RenderTreeBuilder builder, int sequence, string id)
        {
            builder.OpenComponent<TabPanel<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Id", id);
            builder.CloseComponent();
        }

        // ----------------------- SHARED TABS -----------------------
        private Task SetSelectedTab(string tabId)
        {
            // A null id from the Tabs callback falls back to Overview, so SelectedTabId never
            // becomes null.
            SelectedTabId = tabId ?? DemoTabs.Overview;
            return Task.CompletedTask;
        }

        // ----------------------- NAVTABS -----------------------
        private Task SetSelectedNavTab(NavTabItem item)
        {
            // NavTabs reports the clicked item rather than an id, so its Text is mapped back to an
            // id. For example, "Billing" becomes Activity, while "General" or any unmatched text
            // becomes Overview. Renaming a Text in NavTabSamples means changing this switch too.
            SelectedNavTabId = item.Text switch
            {
                "Billing" => DemoTabs.Activity,
                "Automation" => DemoTabs.Settings,
                _ => DemoTabs.Overview
            };
            return Task.CompletedTask;
        }
    }
}
