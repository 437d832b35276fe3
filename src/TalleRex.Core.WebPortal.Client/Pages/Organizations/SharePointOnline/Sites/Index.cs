/*
 * Shows the SharePoint Online site collections for the organization item and package named in the
 * query string, behind a view-access check on the site-collections control. BuildRenderTree wraps
 * everything in an Authorize component, and RenderContent then builds a sortable table, an actions
 * bar with create and permissions-report buttons, and a quota panel underneath. The table loads
 * its rows through the injected proxy, while the quota figures are fetched once in
 * OnInitializedAsync and a spinner stands in for them until they arrive. Deleting a row asks for
 * confirmation, calls the proxy and then reloads the table through a reference captured during
 * rendering.
 */
#nullable disable
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites
{

    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/share-point-online/sites/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Bound from the "orgItemId" query parameter and left at 0 when it is absent; every proxy
        /// call and every built URL uses it.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        [Inject] private ISharePointOnlineController SiteCollectionProxy { get; set; }

        private ICancellableProxy<ISharePointOnlineController> SiteCollectionProxyCancelable =>
            (ICancellableProxy<ISharePointOnlineController>)SiteCollectionProxy;

        /// <summary>
        /// Stays null until the quota call in OnInitializedAsync returns, and RenderQuota uses that
        /// null to choose the spinner over the quota viewer.
        /// </summary>
        private QuotaValueInfoUi _stats;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Consts.Control.SpaceExchangeServer_SharepointOnlineSitecollections);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The fragment ignores the access value it is given and always renders the same
            // content; the create and delete controls pass their own Access parameters.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderContent));
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<SharePointOnlineSiteUi>>(4);
            builder.AddComponentParameter(5, "Title", Consts.Control.SpaceExchangeServer_SharepointOnlineSitecollections.Title);
            builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Consts.Control.SpaceExchangeServer_SharepointOnlineSitecollections.Icon));
            // The table gets a delegate rather than data, so each load it performs, including the
            // one from Reload, reads OrgItemId and PackageId at that moment.
            builder.AddComponentParameter(7, "Data",
                (Func<Task<SharePointOnlineSiteUi[]>>)(() => SiteCollectionProxy.GetSiteCollections(OrgItemId, PackageId)));
            builder.AddAttribute(8, "Columns", (RenderFragment)RenderColumns);
            builder.AddAttribute(31, "ActionsBar", (RenderFragment)RenderActionsBar);
            // Stores the table instance once it renders so OnDeleteClick can call Reload on it;
            // before the first render the field is still null.
            builder.AddComponentReferenceCapture(42, value => _table = (SimpleTable<SharePointOnlineSiteUi>)value);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(44);
            builder.AddAttribute(45, "ChildContent", (RenderFragment)RenderQuota);
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<SharePointOnlineSiteUi>>(9);
            builder.AddComponentParameter(10, "Field", (Expression<Func<SharePointOnlineSiteUi, object>>)(x => x.Url));
            builder.AddComponentParameter(11, "Sortable", true);
            // The Url column shows each site's URL as a link to the edit page for that row's Id,
            // instead of plain text.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<SharePointOnlineSiteUi>)(context => linkBuilder =>
            {
                linkBuilder.OpenComponent<LinkButton>(13);
                linkBuilder.AddComponentParameter(14, "Url", BuildEditUrl(context.Id));
                linkBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(16, context.Url)));
                linkBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<SharePointOnlineSiteUi>>(18);
            builder.AddComponentParameter(19, "Field", (Expression<Func<SharePointOnlineSiteUi, object>>)(x => x.OwnerName));
            builder.AddComponentParameter(20, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<SharePointOnlineSiteUi>>(22);
            // The Actions column has no Field, so it binds no value and is not sortable, and the
            // Width of 20 keeps it narrow.
            builder.AddComponentParameter(23, "Title", this.Localize<Index>("Actions"));
            builder.AddComponentParameter(24, "Width", (int?)20);
            builder.AddAttribute(25, "ChildContent", (RenderFragment<SharePointOnlineSiteUi>)(context => linkBuilder =>
            {
                linkBuilder.OpenComponent<LinkButton>(26);
                linkBuilder.AddComponentParameter(27, "IconClass", "far fa-trash-alt fa-lg");
                linkBuilder.AddComponentParameter(28, "Title", this.Localize<Index>("Delete"));
                // Creating the callback with this as receiver makes Blazor re-render the page
                // after the asynchronous delete handler finishes.
                linkBuilder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context)));
                linkBuilder.AddComponentParameter(30, "Access", (AuthAccessType?)AuthAccessType.Delete);
                linkBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(32);
            // Uses the same control as the row edit links but without the site-collection query
            // parameter that BuildEditUrl adds.
            builder.AddComponentParameter(33, "NavigateUrl", BuildCrateUrl());
            builder.AddComponentParameter(34, "Access", (AuthAccessType?)AuthAccessType.Create);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(36, this.Localize<Index>("CreateNew"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(38);
            builder.AddComponentParameter(39, "NavigateUrl", BuildPermissionsReportUrl());
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(41, this.Localize<Index>("Permissions Report"))));
            builder.CloseComponent();
        }

        private void RenderQuota(RenderTreeBuilder builder)
        {
            if (_stats != null)
            {
                builder.OpenComponent<QuotaViewer>(46);
                builder.AddComponentParameter(47, "DisplayGauge", true);
                builder.AddComponentParameter(48, "InTheOrganizationText", false);
                builder.AddComponentParameter(49, "PackageId", PackageId);
                // Falls back to an empty label when the localizer returns null, so the viewer
                // never receives a null Label.
                builder.AddComponentParameter(50, "Label", this.Localize<Index>("QuotaName") ?? "");
                builder.AddComponentParameter(51, "ProgressPlacement", QuotaProgressPlacement.Bottom);
                builder.AddComponentParameter(52, "QuotaValue", _stats.QuotaAllocatedValue);
                builder.AddComponentParameter(53, "QuotaUsedValue", _stats.QuotaUsedValue);
                builder.AddComponentParameter(54, "QuotaAvailable", -1);
                builder.AddComponentParameter(55, "QuotaTypeId", _stats.QuotaTypeId);
                builder.CloseComponent();
                // Returns early so the spinner below is drawn only while the quota figures are
                // still missing.
                return;
            }

            builder.OpenComponent<Spinner>(56);
            builder.CloseComponent();
        }


        /// <summary>
        /// Builds the edit link with no organization id, the page's package and item ids, and the
        /// row's id as the site-collection query parameter; for id 42 that parameter's value is the
        /// string "42".
        /// </summary>
        private string BuildEditUrl(int id)
        {
            Consts.Control control = Consts.Control.SpaceExchangeServer_SharepointOnlineEditSitecollection;
            int? organizationId = null;
            int? packageId = PackageId;
            int? orgItemId = OrgItemId;
            var queryParams = new Consts.QueryParams
            {
                { Consts.QueryParam.SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId, $"{id}"}
            };

            return UrlInfo.BuildUrl(control, organizationId, packageId, orgItemId, queryParams);
        }
        /// <summary>
        /// Builds the create link: same control, organization id and page ids as BuildEditUrl, with
        /// no query parameters.
        /// </summary>
        private string BuildCrateUrl()
        {
            Consts.Control control = Consts.Control.SpaceExchangeServer_SharepointOnlineEditSitecollection;
            int? organizationId = null;
            int? packageId = PackageId;
            int? orgItemId = OrgItemId;

            return UrlInfo.BuildUrl(control, organizationId, packageId, orgItemId);
        }

        /// <summary>
        /// Builds the permissions-report link from the page's package and item ids, with no
        /// organization id and no extra query parameters.
        /// </summary>
        private string BuildPermissionsReportUrl()
        {
            Consts.Control control = Consts.Control.SpaceExchangeServer_SharepointOnlinePermissionsReport;
            int? organizationId = null;
            int? packageId = PackageId;
            int? orgItemId = OrgItemId;

            return UrlInfo.BuildUrl(control, organizationId, packageId, orgItemId);
        }


        private SharePointOnlineSitesPagedFilter Filter =>
            new ()
            {
                PackageId = PackageId,
                OrgItemId = OrgItemId
            };

        /// <summary>
        /// Blazor renders once while this await is pending, which is when RenderQuota shows the
        /// spinner; the page renders again after the call completes, now with _stats set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _stats = await SiteCollectionProxy.GetSiteCollectionQuotaValue(OrgItemId);
            await base.OnInitializedAsync();
        }

        private SimpleTable<SharePointOnlineSiteUi> _table;

        private async Task OnDeleteClick(SharePointOnlineSiteUi item)
        {

            // The prompt shows the site URL, or an empty string when the URL is null; declining
            // returns before any spinner or request starts.
            bool confirm = await JsHelper.Confirm(
                JS,
                this.LocalizeFormat<Index>(
                    "ConfirmDelete",
                    item.Url ?? ""));
            if (!confirm) return;
            try
            {
                // Because of await using, the spinner is disposed when control leaves the try
                // block, including on an exception, so it is already gone before the catch block
                // shows an error.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);

                await SiteCollectionProxy.DeleteSiteCollection(OrgItemId, item);

                await JsHelper.ToastSuccess(JS);

                // Runs only after the delete and the success toast both complete; if Reload
                // throws, the error toast appears even though the site was already deleted.
                await _table.Reload();

            }
            catch (Exception ex)
            {
                // Catches failures from the delete, the success toast and the reload alike, and
                // reports them all through one error toast instead of letting them reach the
                // renderer.
                await ErrorHelper.ToastError(JS, ex);
            }

        }
    }
}
