/*
 * Renders the scheduling-groups settings page as two tabs behind an Authorize gate that requires
 * view access: one lists scheduling-group settings and one lists lunch entries. The selected tab
 * lives in _selectedTab, which Tabs reads as SelectedTabId and updates through
 * SelectedTabIdChanged, giving two-way binding. RenderTab builds each localized header and
 * RenderTabPanel builds the matching panel by component type. A header and its panel are linked by
 * the same enum value.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
using IComponent = Microsoft.AspNetCore.Components.IComponent;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy
{
    [Layout(typeof(Shared.MainLayout))]
    [Authorize]
    [Route("/settings/scheduling-groups/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Each value serves as the id that pairs a Tab with its TabPanel, so a new tab needs a new
        /// value plus one RenderTab call and one RenderTabPanel call.
        /// </summary>
        private enum SchedulingGroupsTabs
        {
            SchedulingGroups,
            Lunch
        }

        /// <summary>
        /// Starts at SchedulingGroups, the enum's default value, so the first tab is selected on
        /// first render.
        /// </summary>
        private SchedulingGroupsTabs _selectedTab;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SchedulingGroupsSettings_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<Tabs<SchedulingGroupsTabs>>(4);
                content.AddComponentParameter(5, "RenderMode", TabsRenderMode.Lazy);
                content.AddComponentParameter(6, "SelectedTabId", _selectedTab);
                content.AddComponentParameter(7, "SelectedTabIdChanged",
                    EventCallback.Factory.Create<SchedulingGroupsTabs>(this, value => _selectedTab = value));
                content.AddAttribute(8, "Items", (RenderFragment)(items =>
                {
                    RenderTab(items, SchedulingGroupsTabs.SchedulingGroups, "Tab_SchedulingGroups");
                    RenderTab(items, SchedulingGroupsTabs.Lunch, "Tab_Lunch");
                }));
                content.AddAttribute(9, "Content", (RenderFragment)(panels =>
                {
                    RenderTabPanel<Components.SettingList>(panels, SchedulingGroupsTabs.SchedulingGroups);
                    RenderTabPanel<Components.LunchList>(panels, SchedulingGroupsTabs.Lunch);
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderTab(RenderTreeBuilder builder, SchedulingGroupsTabs tab, string titleKey)
        {
            builder.OpenComponent<Tab<SchedulingGroupsTabs>>(0);
            builder.AddComponentParameter(1, "Id", tab);
            // The header text is the localized string for titleKey, for example "Tab_Lunch" for
            // the lunch tab.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(title => title.AddContent(3, this.Localize(titleKey))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it reads no page state, and TPanel is opened with no parameters, so each
        /// panel component has to get its own data.
        /// </summary>
        private static void RenderTabPanel<TPanel>(RenderTreeBuilder builder, SchedulingGroupsTabs tab) where TPanel : IComponent
        {
            builder.OpenComponent<TabPanel<SchedulingGroupsTabs>>(0);
            builder.AddComponentParameter(1, "Id", tab);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<TPanel>(3);
                panel.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
