/*
 * Builds the tab strip for editing a notification group, in two forms: nav tab items and mobile
 * dropdown items. OnParametersSet takes every tab value except Unknown and makes one item of each
 * kind per tab, marking the one that equals CurrentTab as active. GetTabPage turns a tab into a
 * page URL carrying UserId and NotificationGroupId as the id query parameter. The nav items use
 * that URL directly, and NavigateToTab uses it for a chosen tab, navigating only when that tab
 * differs from CurrentTab.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups
{
    public partial class NotificationGroupEditTabs : ComponentBase
    {
        [Parameter, EditorRequired] public NotificationGroupTabs CurrentTab { get; set; }
        [Parameter, EditorRequired] public int NotificationGroupId { get; set; }
        [Parameter, EditorRequired] public int UserId { get; set; }

        [Inject] private NavigationManager NavigationManager { get; set; } = null!;

        private NavTabItem[] _tabs = [];
        private DropdownSelectorItem<NotificationGroupTabs>[] _mobileTabs = [];

        /// <summary>
        /// Both arrays are rebuilt on every parameter change, so the active flag and URLs follow
        /// new CurrentTab, NotificationGroupId and UserId values.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Unknown is filtered out so it never shows as a tab, and the remaining tabs keep enum
            // declaration order.
            var tabs = Enum.GetValues<NotificationGroupTabs>()
                .Where(tab => tab != NotificationGroupTabs.Unknown)
                .ToArray();

            _tabs = [
                .. tabs.Select(tab => new NavTabItem() {
                    Text = LocalizationHelper.Localize(tab),
                    IsActive = tab == CurrentTab,
                    Url = GetTabPage(tab)
                })
            ];

            _mobileTabs = [
                .. tabs.Select(tab => new DropdownSelectorItem<NotificationGroupTabs>(
                    tab,
                    LocalizationHelper.Localize(tab),
                    tab == CurrentTab))
            ];
        }

        private Task NavigateToTab(NotificationGroupTabs tab)
        {
            // Choosing the tab that is already current does nothing, so no navigation to the page
            // already shown happens.
            if (tab != CurrentTab)
            {
                NavigationManager.NavigateTo(GetTabPage(tab));
            }

            return Task.CompletedTask;
        }

        private string GetTabPage(NotificationGroupTabs tab)
        {
            // Any tab other than ScheduledTasks and Devices, including Unknown, falls back to the
            // general edit page.
            var page = tab switch
            {
                NotificationGroupTabs.ScheduledTasks => Control.NotificationGroups_ScheduledTasks,
                NotificationGroupTabs.Devices => Control.NotificationGroups_Devices,
                _ => Control.NotificationGroups_Edit
            };

            return UrlInfo.BuildUrl(page, userId: UserId, queryParams: new() {
                { QueryParam.Id, NotificationGroupId.ToString() }
            });
        }
    }
}
