/*
 * Renders a link-style button that opens an overlay popup showing quota usage for one organization
 * and its hosting package. Clicking the button makes the popup visible, shows a spinner, then
 * fetches organization statistics and the package context one after the other. The package context
 * decides which optional quota groups appear. RenderQuotaItem draws each quota row as a badge with
 * "used of allocated" text, an optional progress bar and an optional details line. An allocated
 * value of -1 is treated as unlimited by every formatting and styling helper.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class QuotasUsagePopup : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute on every rendered element, including inside the close-icon
    /// markup, so that isolated CSS selectors match this hand-built markup.
    /// </summary>
    private const string CssScope = "b-ajjvncdpuq";

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Inject]
    private IPackageController PackageProxy { get; set; } = default!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedProxy { get; set; } = default!;

    [Inject]
    private IStringLocalizer<QuotasUsagePopup> LocalizeService { get; set; } = default!;

    /// <summary>
    /// Both injected localizers are for this component type; the formatting helpers read
    /// LocalizeService and the render methods read Localize.
    /// </summary>
    [Inject]
    private IStringLocalizer<QuotasUsagePopup> Localize { get; set; } = default!;

    private OrganizationStatisticsUi? _orgStatistics;
    private PackageContextUi? _packageContext;
    private bool _isLoading = false;
    private bool _isPopupVisible = false;

    /// <summary>
    /// Renders once before the awaits so the spinner shows at once. The finally block clears the
    /// loading flag even if a call throws; the exception still reaches the event callback, and any
    /// field not reassigned keeps its value from an earlier open.
    /// </summary>
    private async Task OpenPopup()
    {
        _isPopupVisible = true;
        _isLoading = true;
        StateHasChanged();

        try
        {
            _orgStatistics = await OrganizationSharedProxy.GetOrganizationStatisticsByOrganization(OrgItemId);
            // The package context is awaited only after the statistics arrive. The statistics
            // alone decide between data and the no-data warning, while the package context only
            // gates the optional groups.
            _packageContext = await PackageProxy.GetPackageContext(PackageId);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Loaded data is kept after closing, but the next open fetches it again.
    /// </summary>
    private void ClosePopup()
    {
        _isPopupVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// An empty or null title falls back to the description, and a null description falls back to
    /// an empty string.
    /// </summary>
    private static string GetQuotaLabel(QuotaValueInfoUi quota)
    {
        return !string.IsNullOrEmpty(quota.QuotaTitle) ? quota.QuotaTitle : quota.QuotaDescription ?? string.Empty;
    }

    /// <summary>
    /// Examples: used 7 of 10 gives "7 of 10 (3 Available)". Used 12 of 10 gives an available count
    /// of -2, which is not positive, so the text is "12 of 10 (0 Available)". Allocated -1 gives "7
    /// of Unlimited" with no suffix.
    /// </summary>
    private string FormatQuotaValue(int used, int allocated)
    {
        var allocatedText = allocated == -1 ? LocalizeService["Unlimited"].Value : allocated.ToString();
        var availableCount = allocated == -1 ? 0 : (allocated - used);
        var availableText = availableCount > 0 ? $" ({availableCount} {LocalizeService["Available"]})" : allocated != -1 ? $" (0 {LocalizeService["Available"]})" : "";
        return $"{used} {LocalizeService["of"]} {allocatedText}{availableText}";
    }

    /// <summary>
    /// Callers pass the other-organizations count as the total minus this organization's share.
    /// </summary>
    private string FormatQuotaDetails(int inOrganization, int inOthers)
    {
        return $"({inOrganization} {LocalizeService["InTheOrganization"]}, {inOthers} {LocalizeService["InOthers"]})";
    }

    /// <summary>
    /// A zero or negative allocation, including -1 for unlimited, yields 0. Otherwise the ratio is
    /// truncated and capped. For example, 3 of 8 is 37.5, which becomes 37, and 15 of 10 is 150,
    /// which becomes 100.
    /// </summary>
    private static int GetProgressPercent(int used, int allocated)
    {
        if (allocated <= 0)
            return 0;

        return Math.Min((int)((float)used / allocated * 100), 100);
    }

    /// <summary>
    /// The thresholds are 100% or more for danger and 80% or more for warning, so 8 of 10 is a
    /// warning. With allocated 0, float division gives infinity when used is above zero (danger)
    /// and NaN when used is zero, and NaN fails both comparisons (success).
    /// </summary>
    private static string GetProgressBarClass(int allocated, int used)
    {
        if (allocated == -1)
            return "bg-success";

        var usagePercent = (float)used / allocated * 100;

        if (usagePercent >= 100)
            return "bg-danger";
        if (usagePercent >= 80)
            return "bg-warning";

        return "bg-success";
    }

    /// <summary>
    /// Uses the same thresholds and division edge cases as GetProgressBarClass but returns badge
    /// class names, so badge and bar colours agree.
    /// </summary>
    private static string GetQuotaBadgeClass(int allocated, int used)
    {
        if (allocated == -1)
            return "quota-badge-success";

        var usagePercent = (float)used / allocated * 100;

        if (usagePercent >= 100)
            return "quota-badge-danger";
        if (usagePercent >= 80)
            return "quota-badge-warning";

        return "quota-badge-success";
    }

    /// <summary>
    /// The button is always emitted, and the overlay and popup follow only while visible. Sequence
    /// numbers are fixed literals per call site so that the renderer can match elements between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Link);
        builder.AddComponentParameter(2, "Class", "quotas-usage-popup-btn");
        builder.AddComponentParameter(3, "IconClass", "brilalin-statistic");
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, OpenPopup));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, Localize["QuotasUsage"].Value)));
        builder.CloseComponent();

        if (!_isPopupVisible)
            return;

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "quotas-usage-overlay");
        // The overlay is a sibling of the popup rather than its parent, so clicks inside the popup
        // do not reach this close handler.
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePopup));
        builder.AddAttribute(10, CssScope);
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "quotas-usage-popup js-modal-settings");
        builder.AddAttribute(13, CssScope);

        RenderHeader(builder);

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "quotas-usage-content custom-scrollbar");
        builder.AddAttribute(16, CssScope);

        // The loading state takes precedence. After loading, null statistics show the warning even
        // if the package context loaded.
        if (_isLoading)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "text-center py-4");
            builder.AddAttribute(19, CssScope);
            builder.OpenComponent<Spinner>(20);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (_orgStatistics != null)
        {
            RenderStatistics(builder, _orgStatistics);
        }
        else
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "alert alert-warning m-3");
            builder.AddAttribute(23, CssScope);
            builder.AddContent(24, Localize["NoDataAvailable"].Value);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        // The region gives this helper its own sequence-number space, so its numbering from 0
        // cannot clash with the caller's numbers.
        builder.OpenRegion(30);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "quotas-usage-header bg-trans-gradient");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "quotas-usage-title-container");
        builder.AddAttribute(5, CssScope);
        builder.OpenElement(6, "h4");
        builder.AddAttribute(7, "class", "quotas-usage-title");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, Localize["QuotasUsage"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "class", "quotas-usage-close-btn");
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClosePopup));
        builder.AddAttribute(14, CssScope);
        // Written as raw markup so that the scope attribute can be concatenated into the icon tag.
        builder.AddMarkupContent(15, "<i class=\"fal fa-times\" " + CssScope + "></i>");
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseRegion();
    }

    private void RenderStatistics(RenderTreeBuilder builder, OrganizationStatisticsUi statistics)
    {
        builder.OpenRegion(40);
        RenderQuotaItem(builder, Localize["Users"].Value, statistics.CreatedUsers, statistics.AllocatedUsers,
            FormatQuotaDetails(statistics.CreatedUsersCurrentOrganization, statistics.CreatedUsers - statistics.CreatedUsersCurrentOrganization));
        builder.CloseRegion();

        // A null package context hides every optional group, leaving only the Users row.
        if (_packageContext != null && _packageContext.Groups.Contains(ResourceGroupsUi.MicrosoftOnlineServices))
        {
            builder.OpenRegion(41);
            RenderQuotaItem(builder, Localize["O365UsersQuota"].Value, statistics.O365Users, statistics.AllocatedO365Users,
                FormatQuotaDetails(statistics.O365UsersCurrentOrganization, statistics.O365Users - statistics.O365UsersCurrentOrganization));
            builder.CloseRegion();

            // Service levels are skipped only when their allocation is 0, so unlimited (-1) levels
            // still show. Offers below require a positive allocation, so unlimited offers are
            // hidden.
            foreach (var serviceLevel in statistics.ServiceLevels.Where(q => q.QuotaAllocatedValue != 0))
            {
                // The same region number is reused on each iteration, so the rows are matched by
                // position between renders.
                builder.OpenRegion(42);
                RenderQuotaItem(builder, GetQuotaLabel(serviceLevel), serviceLevel.QuotaUsedValue, serviceLevel.QuotaAllocatedValue,
                    FormatQuotaDetails(serviceLevel.QuotaUsedValueCurrentOrganization, serviceLevel.QuotaUsedValue - serviceLevel.QuotaUsedValueCurrentOrganization));
                builder.CloseRegion();
            }

            foreach (var offer in statistics.O365Offers.Where(x => x.QuotaAllocatedValue > 0))
            {
                builder.OpenRegion(43);
                // Offers show their renewing suffix as details instead of the in-organization
                // split.
                RenderQuotaItem(builder, GetQuotaLabel(offer), offer.QuotaUsedValue, offer.QuotaAllocatedValue, offer.RenewingSuffix);
                builder.CloseRegion();
            }
        }

        if (_packageContext != null && _packageContext.Groups.Contains(ResourceGroupsUi.RDS))
        {
            builder.OpenRegion(44);
            RenderQuotaItem(builder, Localize["RDSUsers"].Value, statistics.CreatedRdsUsers, statistics.AllocatedRdsUsers,
                FormatQuotaDetails(statistics.CreatedRdsUsersCurrentOrganization, statistics.CreatedRdsUsers - statistics.CreatedRdsUsersCurrentOrganization));
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// Has no region of its own, so each caller wraps it in a region to keep its sequence numbers 0
    /// to 28 from colliding.
    /// </summary>
    private void RenderQuotaItem(RenderTreeBuilder builder, string label, int used, int allocated, string? details)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "quota-item");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "quota-row");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "quota-label");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, label);
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "quota-badge " + GetQuotaBadgeClass(allocated, used));
        builder.AddAttribute(12, CssScope);
        builder.AddContent(13, FormatQuotaValue(used, allocated));
        builder.CloseElement();

        builder.CloseElement();

        // Unlimited quotas get only the badge, because a percentage of -1 has no meaning.
        if (allocated != -1)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "quota-progress");
            builder.AddAttribute(16, CssScope);
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "progress");
            builder.AddAttribute(19, CssScope);
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "progress-bar " + GetProgressBarClass(allocated, used));
            builder.AddAttribute(22, "role", "progressbar");
            builder.AddAttribute(23, "style", "width: " + GetProgressPercent(used, allocated) + "%");
            builder.AddAttribute(24, CssScope);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // The details line is omitted when null or empty, for example when an offer has no
        // renewing suffix.
        if (!string.IsNullOrEmpty(details))
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "quota-details");
            builder.AddAttribute(27, CssScope);
            builder.AddContent(28, details);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
