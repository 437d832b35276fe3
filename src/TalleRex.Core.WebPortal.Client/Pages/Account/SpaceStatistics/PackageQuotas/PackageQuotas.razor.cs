/*
 * Builds a package's quota panel as a hand-written Blazor render tree. It shows general quotas,
 * Office 365 offer quotas and service-level quotas, each through a QuotaViewer, with report links
 * on some rows and a footer link to the full quota list. OnInitializedAsync loads the three lists
 * one after another from the package statistics controller, and a spinner shows while the general
 * list is null. A checkbox reveals O365 offers with zero usage, and a short spinner state sits
 * between the click and the final re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageQuotas;

public class PackageQuotas : ComponentBase
{
    /// <summary>
    /// Attribute added to each element emitted here so the isolated CSS rules match them; the
    /// literal icon markup in AddReportLink carries the same value and must change with it.
    /// </summary>
    private const string CssScope = "b-xu5tpcfkn1";

    [Inject] private IStringLocalizer<PackageQuotas> loc { get; set; } = default!;
    [Inject] private NavigationManager Nav { get; set; } = default!;
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
    [Inject] private IPackageStatisticsController PackageStatisticsController { get; set; } = default!;

    [Parameter] public int PackageId { get; set; }
    [Parameter] public AuthUser? LoggedUser { get; set; }
    [Parameter] public UserUi? SelectedUser { get; set; }
    [Parameter] public bool HasQuota { get; set; }

    protected bool ShowUnusedO365LicensesSpinner { get; set; }
    protected bool ShowUnusedO365Licenses { get; set; }

    protected List<QuotaValueInfoUi>? Quotas { get; set; }
    protected List<QuotaValueInfoUi>? O365OffersQuotas { get; set; }
    protected List<QuotaValueInfoUi>? ServiceLevelQuotas { get; set; }

    /// <summary>
    /// A null user or any non-Customer role gives true; a customer gets true only when HasQuota is
    /// false.
    /// </summary>
    private bool ShowQuotaLinks => LoggedUser?.Role != UserRoleUi.Customer || !HasQuota;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", loc["Title"].Value);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(IconUi.Quotas));
        builder.AddComponentParameter(3, "Class", "space-quotas-panel");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPanelContent);
        builder.CloseComponent();

        // A null logged or selected user counts as non-customer here, so the nested summary still
        // renders.
        if (LoggedUser?.Role != UserRoleUi.Customer && SelectedUser?.Role != UserRoleUi.Customer)
        {
            builder.OpenComponent<PackageNestedSummary>(78);
            builder.AddComponentParameter(79, "PackageId", PackageId);
            builder.CloseComponent();
        }
    }

    private void RenderPanelContent(RenderTreeBuilder builder)
    {
        // Rendering continues after the spinner, so the list container is still emitted, empty,
        // while loading.
        if (Quotas == null)
        {
            builder.OpenComponent<Spinner>(5);
            builder.AddComponentParameter(6, "DisplayLabel", true);
            builder.CloseComponent();
        }

        var quotas = Quotas ?? new List<QuotaValueInfoUi>();
        var o365Quotas = O365OffersQuotas ?? new List<QuotaValueInfoUi>();
        var serviceLevelQuotas = ServiceLevelQuotas ?? new List<QuotaValueInfoUi>();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "space-quotas-list");
        builder.AddAttribute(9, CssScope);

        foreach (var quota in quotas)
        {
            // Each general row uses sequences 10 to 17; the report links render into a separate
            // child fragment, so their numbers 18 to 37 do not clash. A null quota name looks up
            // the empty localization key.
            AddQuotaViewer(builder, 10, quota, loc[quota.QuotaName ?? ""].Value,
                linkBuilder => RenderReportLinks(linkBuilder, quota));
        }

        // The toggle, the used O365 rows and the service-level rows only appear when at least one
        // O365 quota exists; otherwise the service-level quotas stay hidden even when loaded.
        if (o365Quotas.Count > 0)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "space-quotas-toggle");
            builder.AddAttribute(40, CssScope);
            builder.OpenComponent<CheckBox>(41);
            builder.AddComponentParameter(42, "OnChanged",
                EventCallback.Factory.Create<bool>(this, ShowUnusedO365LicensesChanged));
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\r\n                ");
            builder.OpenElement(44, "span");
            builder.AddAttribute(45, CssScope);
            builder.AddContent(46, loc["ShowUnusedO365Licenses"].Value);
            builder.CloseElement();

            if (ShowUnusedO365LicensesSpinner)
            {
                builder.OpenComponent<Spinner>(47);
                builder.AddComponentParameter(48, "DisplayLabel", true);
                builder.CloseComponent();
            }

            builder.CloseElement();

            // Used offers come first, then service levels, then unused offers last. A negative
            // used value matches neither the > 0 check nor the == 0 check.
            foreach (var quota in o365Quotas)
            {
                if (quota.QuotaUsedValue > 0)
                {
                    AddQuotaViewer(builder, 49, quota, quota.QuotaDescription);
                }
            }

            foreach (var quota in serviceLevelQuotas)
            {
                AddQuotaViewer(builder, 56, quota, quota.QuotaDescription);
            }

            if (ShowUnusedO365Licenses)
            {
                foreach (var quota in o365Quotas)
                {
                    if (quota.QuotaUsedValue == 0)
                    {
                        AddQuotaViewer(builder, 63, quota, quota.QuotaDescription);
                    }
                }
            }
        }

        builder.CloseElement();

        // The footer waits for the general list to load and also follows the same role rule as the
        // disk space report link.
        if (Quotas != null && ShowQuotaLinks)
        {
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "space-quotas-footer");
            builder.AddAttribute(72, CssScope);
            builder.OpenComponent<Button>(73);
            builder.AddComponentParameter(74, "Style", ButtonStyle.Link);
            builder.AddComponentParameter(75, "NavigateUrl",
                UrlInfo.BuildUrl(Control.SpaceQuotas_ViewQuotas, packageId: PackageId));
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(77, loc["ViewAllQuotas"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Occupies sequence to sequence+7, which is why the call sites sit at 10, 49, 56, 63 and 70
    /// without overlap. Only the base-10 call passes child content and so uses the +7 slot.
    /// </summary>
    private void AddQuotaViewer(RenderTreeBuilder builder, int sequence, QuotaValueInfoUi quota, string? label,
        RenderFragment? childContent = null)
    {
        builder.OpenComponent<QuotaViewer>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", label);
        builder.AddComponentParameter(sequence + 2, "QuotaValue", quota.QuotaAllocatedValue);
        builder.AddComponentParameter(sequence + 3, "PackageId", PackageId);
        builder.AddComponentParameter(sequence + 4, "QuotaUsedValue", quota.QuotaUsedValue);
        builder.AddComponentParameter(sequence + 5, "QuotaTypeId", quota.QuotaTypeId);
        // -1 allocated passes through as -1; otherwise available is allocated minus used, e.g. 100
        // allocated and 30 used gives 70, and it goes negative when usage exceeds allocation.
        builder.AddComponentParameter(sequence + 6, "QuotaAvailable",
            quota.QuotaAllocatedValue != -1 ? quota.QuotaAllocatedValue - quota.QuotaUsedValue : -1);

        if (childContent != null)
        {
            builder.AddAttribute(sequence + 7, "ChildContent", childContent);
        }

        builder.CloseComponent();
    }

    private void RenderReportLinks(RenderTreeBuilder builder, QuotaValueInfoUi quota)
    {
        // The disk space link needs ShowQuotaLinks, but the bandwidth link below is shown to every
        // user.
        if (quota.QuotaName == "OS.Diskspace" && ShowQuotaLinks)
        {
            AddReportLink(builder, 18, () => GetDiskspaceDetailsUrl(PackageId));
        }

        if (quota.QuotaName == "OS.Bandwidth")
        {
            AddReportLink(builder, 28, () => GetBandwidthDetailsUrl(PackageId));
        }
    }

    /// <summary>
    /// Uses sequence to sequence+9, so bases 18 and 28 end at 27 and 37, just before the toggle's
    /// 38. getUrl runs only when the tooltip renders its child content.
    /// </summary>
    private void AddReportLink(RenderTreeBuilder builder, int sequence, Func<string> getUrl)
    {
        builder.OpenComponent<Tooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "Title", loc["SeeReport"].Value);
        builder.AddComponentParameter(sequence + 2, "Placement", TooltipPlacement.Top);
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(linkBuilder =>
        {
            linkBuilder.OpenElement(sequence + 4, "a");
            linkBuilder.AddAttribute(sequence + 5, "class", "space-quotas-report-icon");
            linkBuilder.AddAttribute(sequence + 6, "href", getUrl());
            linkBuilder.AddAttribute(sequence + 7, "aria-label", loc["SeeReport"].Value);
            linkBuilder.AddAttribute(sequence + 8, CssScope);
            linkBuilder.AddMarkupContent(sequence + 9, "<i class=\"brilalin-statistic\" b-xu5tpcfkn1></i>");
            linkBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The first render happens when the first call yields, showing the spinner; the next automatic
    /// render follows only after all three loads finish. A failing call stops the ones after it.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetQuotasAsync();
        await GetOffice365OffersQuotasAsync();
        await GetServiceLevelQuotasAsync();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Clears the flag without requesting a render, so a spinner already drawn stays until the next
    /// render replaces it.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        ShowUnusedO365LicensesSpinner = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task GetOffice365OffersQuotasAsync()
    {
        // Settings for every item id are fetched concurrently, and WhenAll returns them in id
        // order. An empty id list passes an empty array on.
        var orgItemIds = await PackageStatisticsController.GetOrtItemIds(PackageId);

        var tasks = orgItemIds.Select(itemId =>
            OrganizationSharedController.GetOrganizationO365Settings(itemId));

        var results = await Task.WhenAll(tasks);

        O365OffersQuotas = await PackageStatisticsController.GetOffice365OffersQuotas(results, PackageId);
    }

    private async Task GetServiceLevelQuotasAsync()
    {
        ServiceLevelQuotas = await PackageStatisticsController.GetServiceLevelQuotas(PackageId);
    }

    private async Task GetQuotasAsync()
    {
        Quotas = await PackageStatisticsController.GetQuotas(PackageId);
    }

    /// <summary>
    /// When checking, the spinner flag is set and the delay yields, so the event render shows the
    /// spinner. OnAfterRenderAsync then clears the flag, and the render after the handler completes
    /// shows the unused rows without it. Unchecking skips the delay.
    /// </summary>
    private async Task ShowUnusedO365LicensesChanged(bool check)
    {
        ShowUnusedO365LicensesSpinner = check;

        if (check)
        {
            await Task.Delay(100);
        }

        ShowUnusedO365Licenses = check;
    }

    /// <summary>
    /// The link is built from the component's PackageId rather than the argument.
    /// </summary>
    private string GetDiskspaceDetailsUrl(int packageUrl) =>
        UrlInfo.BuildUrl(Control.DiskspaceReport_Edit, packageId: PackageId);

    private string GetBandwidthDetailsUrl(int packageUrl)
    {
        // The range runs from midnight on day 1 to midnight on the last day of the current local
        // month, e.g. days 1 to 30 in a 30-day month, passed as tick strings.
        var firstDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        var lastDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));

        var queryParams = new QueryParams
        {
            { QueryParam.BandwidthReport_Edit_StartDate, firstDayOfMonth.Ticks.ToString() },
            { QueryParam.BandwidthReport_Edit_EndDate, lastDayOfMonth.Ticks.ToString() }
        };

        return UrlInfo.BuildUrl(Control.BandwidthReport_Edit, packageId: PackageId, queryParams: queryParams);
    }

    /// <summary>
    /// Client-side navigation to the same URL the footer button uses, without a full page reload.
    /// </summary>
    private async Task Navigate()
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceQuotas_ViewQuotas, packageId: PackageId), forceLoad: false);
        await Task.CompletedTask;
    }
}
