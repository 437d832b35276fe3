/*
 * Renders a five-tab strip for one group, where each tab links to its own page with the same org
 * item, package and group name. A constructor-built template turns each tuple from `GetTabArg`
 * into a `Tab`. The tab's link comes from `BuildUrl`, which asks `GetControl` for the target
 * control. `GetControl` reads the current navigation URI on each call to choose between
 * distribution-list and mail-enabled security-group pages. `ActiveTab` selects the highlighted
 * tab.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls
{
    public class DListTabs : ComponentBase
    {
        [Parameter] public DistributionListViewTab ActiveTab { get; set; }
        [Parameter, EditorRequired] public int PackageId { get; set; }
        [Parameter, EditorRequired] public int OrgItemId { get; set; }
        [Parameter, EditorRequired] public string Name { get; set; }
        /// <summary>
        /// The template takes (tab, org item id, package id, group name) and yields one tab's
        /// markup.
        /// </summary>
        private readonly RenderFragment<(DistributionListViewTab, int, int, string)> _tab;

        [Inject] private NavigationManager NavigationManager { get; set; }

        public DListTabs()
        {
            // The tuple fields are used in order: tab id, org item id, package id, name.
            _tab = item => builder =>
            {
                builder.OpenComponent<Tab<DistributionListViewTab>>(0);
                builder.AddComponentParameter(1, "TabId", item.Item1);
                // The URL is rebuilt on every render, so it follows the current URI and parameter
                // values.
                builder.AddComponentParameter(2, "NavigateUrl", BuildUrl(item.Item1, item.Item2, item.Item3, item.Item4));
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
                {
                    // The tab label is the localized text of the enum value.
                    content.AddContent(4, LocalizationHelper.Localize(item.Item1));
                }));
                builder.CloseComponent();
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Tabs<DistributionListViewTab>>(0);
            builder.AddComponentParameter(1, "SelectedTabId", ActiveTab);
            builder.AddComponentParameter(2, "Items", (RenderFragment)(items =>
            {
                // The tab order on screen follows these lines. Each tuple is made at render time,
                // so it carries the current parameter values.
                items.AddContent(3, _tab(GetTabArg(DistributionListViewTab.GeneralSettings)));
                items.AddContent(4, _tab(GetTabArg(DistributionListViewTab.EmailAddress)));
                items.AddContent(5, _tab(GetTabArg(DistributionListViewTab.MailFlow)));
                items.AddContent(6, _tab(GetTabArg(DistributionListViewTab.Permissions)));
                items.AddContent(7, _tab(GetTabArg(DistributionListViewTab.MemberOf)));
            }));
            builder.CloseComponent();
        }

        private (DistributionListViewTab, int, int, string) GetTabArg(DistributionListViewTab tab)
        {
            // A null `Name` becomes an empty string, so the name query parameter is always
            // supplied.
            return (tab, OrgItemId, PackageId, Name ?? "");
        }

        private string BuildUrl(DistributionListViewTab tab, int orgItemId, int packageId, string name)
        {
            var control = GetControl(tab);
            // For example, the `MailFlow` tab on a page whose path contains "distribution-lists"
            // maps to `EoDlistMailflow`. The resulting URL carries this package, org item and
            // group name.
            return UrlInfo.BuildUrl(control, null, packageId, orgItemId, new()
            {
                { QueryParam.SpaceExchangeServer_EoDistributionGroup_Name, name }
            });
        }

        /// <summary>
        /// Any URI path containing "distribution-lists" counts; every other URI selects the
        /// security-group pages.
        /// </summary>
        private bool IsDistributionList => new Uri(NavigationManager.Uri).AbsolutePath.Contains("distribution-lists");

        /// <summary>
        /// Each of the five tabs maps to a security-group control unless the current path contains
        /// "distribution-lists". The test is case-sensitive and parses the URI again on each call.
        /// </summary>
        private Control GetControl(DistributionListViewTab tab)
        {
            switch (tab)
            {
                case DistributionListViewTab.GeneralSettings:
                    if (!IsDistributionList) return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsGeneralSettings;
                    return Control.SpaceExchangeServer_EoDlistsGeneralSettings;
                case DistributionListViewTab.EmailAddress:
                    if (!IsDistributionList) return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsAddresses;
                    return Control.SpaceExchangeServer_EoDlistAddresses;
                case DistributionListViewTab.MailFlow:
                    if (!IsDistributionList) return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsMailflow;
                    return Control.SpaceExchangeServer_EoDlistMailflow;
                case DistributionListViewTab.Permissions:
                    if (!IsDistributionList) return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsPermissions;
                    return Control.SpaceExchangeServer_EoDlistPermissions;
                case DistributionListViewTab.MemberOf:
                    if (!IsDistributionList) return Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsMemberof;
                    return Control.SpaceExchangeServer_EoDlistMemberof;
                default:
                    // Any enum value outside the five handled tabs throws here, which fails the
                    // render of that tab's URL.
                    throw new IndexOutOfRangeException();
            }
        }
    }
}
