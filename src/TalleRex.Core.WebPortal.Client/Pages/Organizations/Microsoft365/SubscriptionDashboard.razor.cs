/*
 * Shows the Microsoft 365 license statistics of the organization given by the orgItemId query
 * parameter as a table with one row per subscription item, plus the organization's
 * full-quota-subscription flag. OnInitializedAsync fetches the statistics and then the O365
 * settings, one after the other. Until the statistics arrive, both the page container and the body
 * show a spinner. A failure in either call is shown as a toast. Each row's first cell holds HTML
 * fragments from the Get* helpers, inserted as raw markup, and the last three cells are emitted
 * only on rows with a positive RowSpan so they span a group of rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/subscription-dashboard")]
public class SubscriptionDashboard : ComponentBase
{
    /// <summary>
    /// Header localization keys in column order. The first eleven match the cells
    /// BuildSubscriptionRow always writes, and the last three match the cells it writes only when
    /// RowSpan is positive, so the order here must follow that method.
    /// </summary>
    private static readonly string[] ColumnTitleKeys =
    {
        "Name", "Status", "Total", "ScheduledForReduction", "ManagedByPartner", "ManagedByOthers", "Valid",
        "Suspended", "Expired", "RenewalDate", "AutoRenew", "Trial", "Assigned", "QuotaUsed"
    };

    private O365LicenseStatisticsUi _statistics;
    private OrganizationO365SettingsUi _organizationO365Settings;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<SubscriptionDashboard> Localize { get; set; }

    [Inject] private IOrganizationSharedController OrganizationSharedProxy { get; set; }
    [Inject] private IOrganizationO365LicensesController LicensesProxy { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_O365SubscriptionDashboard);
        // Evaluated at each render. After OnInitializedAsync completes, the component re-renders
        // and the container stops showing the spinner once `_statistics` is set.
        builder.AddComponentParameter(2, "ShowSpinner", _statistics == null);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_O365SubscriptionDashboard);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // If loading threw, `_statistics` stays null and this labeled spinner remains; the error
        // is only reported by the toast.
        if (_statistics == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "mb-1");
        builder.OpenComponent<O365ManagementPortal>(10);
        builder.AddComponentParameter(11, "OrgItemId", (int?)OrgItemId);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<FlexLabel>(13);
        builder.AddComponentParameter(14, "Label", Localize["FullQuotaSubscription"].Value);
        builder.AddComponentParameter(15, "Class", "mb-1");
        builder.AddComponentParameter(16, "Body", (RenderFragment)BuildFullQuotaSubscription);
        builder.CloseComponent();

        builder.OpenElement(23, "table");
        builder.AddAttribute(24, "class", "table table-striped w-100 table-bordered");

        builder.OpenElement(25, "thead");
        builder.OpenElement(26, "tr");
        // Repeating the same sequence numbers on every loop pass is the usual render-tree pattern
        // for loops; the diff then matches elements by position.
        foreach (var key in ColumnTitleKeys)
        {
            builder.OpenElement(27, "th");
            builder.AddContent(28, Localize[key].Value);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(69, "tbody");
        foreach (var subscription in _statistics.Items)
        {
            BuildSubscriptionRow(builder, subscription);
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildFullQuotaSubscription(RenderTreeBuilder builder)
    {
        // Settings are loaded after the statistics, so the table can already be visible while this
        // inline spinner still shows. If only the settings call failed, the spinner stays.
        if (_organizationO365Settings == null)
        {
            builder.OpenComponent<Spinner>(17);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "type", "button");
        builder.AddAttribute(20, "class", "btn btn-xs btn-primary waves-effect waves-themed");
        builder.AddContent(21, _organizationO365Settings.FullQuotaSubscription ? "Yes" : "No");
        builder.CloseElement();
    }

    private void BuildSubscriptionRow(RenderTreeBuilder builder, O365LicenseStatisticsItemUi subscription)
    {
        builder.OpenElement(70, "tr");

        builder.OpenElement(71, "td");
        builder.OpenElement(72, "span");
        builder.AddAttribute(73, "title", subscription.OfferId);
        builder.AddContent(74, subscription.NameChain);
        builder.CloseElement();
        builder.AddMarkupContent(75, " ");
        builder.OpenElement(76, "span");
        builder.AddContent(77, GetDisplayNameExtraSuffix(subscription));
        builder.CloseElement();
        builder.AddMarkupContent(78, " ");
        builder.OpenElement(79, "span");
        // Wrapping the helper output in MarkupString makes its `<br/>` and `<sup>` render as tags
        // instead of escaped text, including the interpolated values inside them.
        builder.AddContent(80, new MarkupString(GetWarningUnitsMessage(subscription)));
        builder.CloseElement();
        builder.AddMarkupContent(81, " ");
        builder.OpenElement(82, "span");
        builder.AddContent(83, new MarkupString(GetCancelTermWarning(subscription.CancellationAllowedUntilDate)));
        builder.CloseElement();
        builder.AddMarkupContent(84, " ");
        builder.OpenElement(85, "span");
        builder.AddContent(86, new MarkupString(GetRefundableQuantities(subscription.RefundableQuantities)));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(88, "td");
        builder.OpenElement(89, "span");
        builder.AddAttribute(90, "title", subscription.SuspensionReason);
        builder.AddAttribute(91, "class", GetStatusClass(subscription));
        builder.AddContent(92, subscription.Status);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(94, "td");
        builder.AddAttribute(95, "class", "text-right");
        builder.AddContent(96, subscription.Total);
        builder.CloseElement();

        builder.OpenElement(98, "td");
        builder.AddAttribute(99, "class", "color-danger-500 text-right");
        builder.AddContent(100, subscription.ScheduledForReduction);
        builder.CloseElement();

        builder.OpenElement(102, "td");
        builder.AddAttribute(103, "class", "text-right");
        builder.AddContent(104, subscription.TotalPartner);
        builder.CloseElement();

        builder.OpenElement(106, "td");
        builder.AddAttribute(107, "class", "text-right");
        // Units managed by others are derived as Total minus the partner-managed units; for
        // example, Total 10 with TotalPartner 6 shows 4.
        builder.AddContent(108, subscription.Total - subscription.TotalPartner);
        builder.CloseElement();

        builder.OpenElement(110, "td");
        builder.AddAttribute(111, "class", "text-right");
        builder.AddContent(112, subscription.Valid);
        builder.CloseElement();

        builder.OpenElement(114, "td");
        builder.AddAttribute(115, "class", "text-right");
        builder.AddContent(116, subscription.Suspended);
        builder.CloseElement();

        builder.OpenElement(118, "td");
        builder.AddAttribute(119, "class", "text-right");
        builder.AddContent(120, subscription.Expired);
        builder.CloseElement();

        builder.OpenElement(122, "td");
        builder.OpenElement(123, "span");
        // The renewal date is shown red only when the status is exactly "Warning".
        builder.AddAttribute(124, "class", subscription.Status == "Warning" ? "color-danger-500" : "");
        builder.AddContent(125, subscription.ExpiredDate);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(127, "td");
        builder.OpenElement(128, "span");
        builder.AddAttribute(129, "class", subscription.AutoRenewEnabled ? "" : "color-danger-500");
        // The text is blank when no units are partner-managed; otherwise it is Yes or No. The red
        // class depends only on AutoRenewEnabled, so it applies even when the text is blank.
        builder.AddContent(130, subscription.TotalPartner > 0 ? subscription.AutoRenewEnabled ? "Yes" : "No" : "");
        builder.CloseElement();
        builder.CloseElement();

        // A positive RowSpan marks the first row of a group, and its three cells span that many
        // rows. Rows with zero or less omit these cells so the covered rows keep the columns
        // aligned.
        if (subscription.RowSpan > 0)
        {
            builder.OpenElement(131, "td");
            builder.AddAttribute(132, "rowspan", subscription.RowSpan);
            builder.OpenElement(133, "span");
            builder.AddContent(134, subscription.IsTrial ? "Yes" : "No");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(136, "td");
            builder.AddAttribute(137, "rowspan", subscription.RowSpan);
            builder.AddAttribute(138, "class", "text-right");
            // The assigned count appears only for the "Licenses" unit type; for any other type the
            // cell is left empty.
            if (subscription.UnitType == "Licenses")
            {
                builder.OpenElement(139, "span");
                builder.AddAttribute(140, "title", subscription.Info);
                builder.AddContent(141, subscription.Assigned);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(143, "td");
            builder.AddAttribute(144, "rowspan", subscription.RowSpan);
            // The bar appears only for license quotas whose status is not exactly "Suspended";
            // otherwise the spanning cell stays empty.
            if (subscription.Quota != null && subscription.UnitType == "Licenses" && subscription.Status != "Suspended")
            {
                var allocated = subscription.Quota.QuotaAllocatedValue;
                builder.OpenComponent<ProgressBar>(145);
                builder.AddComponentParameter(146, "ProgressBarVisible", true);
                builder.AddComponentParameter(147, "ValueMax", (long)allocated);
                builder.AddComponentParameter(148, "ValueNow", (long)subscription.Quota.QuotaUsedValue);
                builder.AddComponentParameter(149, "ProgressBarType", ProgressBarType.Dynamic);
                // The warning and danger thresholds are 60% and 90% of the allocated value,
                // truncated by the int cast. For example, 25 allocated gives 15 and 22, because
                // 22.5 truncates to 22.
                builder.AddComponentParameter(150, "ValueWarning", (long)(int)(allocated * 0.6));
                builder.AddComponentParameter(151, "ValueDanger", (long)(int)(allocated * 0.9));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The two calls run in sequence; if the first throws, the settings are never requested
            // and the catch block shows the toast.
            _statistics = await LicensesProxy.GetO365LicenseStatistics(OrgItemId);
            _organizationO365Settings = await OrganizationSharedProxy.GetOrganizationO365Settings(OrgItemId);

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Expects a non-null array. Each entry becomes "quantity until local time" in the culture's
    /// full date/short time ("f") format, the entries are joined with `&lt;br/&gt;` under a
    /// heading, and an empty array yields an empty string.
    /// </summary>
    protected string GetRefundableQuantities(RefundableQuantityUi[] refundableQuantities)
    {
        if (refundableQuantities.Length > 0)
        {
            var dateMessages = string.Join("<br/>",
                refundableQuantities.Select(q => (string)$"{q.Quantity} until {q.AllowedUntilDateTime.ToLocalTime():f}"));
            return "<br/><sup>Available for reduction: <br/>" + dateMessages + "</sup>";
        }

        return "";
    }

    private static string GetWarningUnitsMessage(O365LicenseStatisticsItemUi subscription)
    {
        // Zero or negative warning units produce no text.
        if (subscription.WarningUnits > 0)
        {
            return "<br/><sup>Warning units: " + $"{subscription.WarningUnits}</sup>";
        }

        return "";
    }


    protected string GetCancelTermWarning(DateTime? cancellationAllowedUntilDate)
    {
        // The deadline is shown only while it has not yet passed, comparing local times; a null or
        // past date yields an empty string.
        if (cancellationAllowedUntilDate is not null &&
            cancellationAllowedUntilDate.Value.ToLocalTime() >= DateTime.Now)
        {
            return $"<br/><sup>Cancel until {cancellationAllowedUntilDate.Value.ToLocalTime():f}</sup>";
        }

        return "";
    }

    /// <summary>
    /// Arm order matters: null and any status containing a comma get no color class before the
    /// exact names are checked. Any other single status is shown green.
    /// </summary>
    private static string GetStatusClass(O365LicenseStatisticsItemUi subscription) =>
        subscription.Status switch
        {
            null => string.Empty,
            var status when status.Contains(",") => string.Empty,
            "Suspended" => "color-danger-500",
            "Warning" => "color-warning-500",
            _ => "color-success-500"
        };

    /// <summary>
    /// Empty when the item has no Offer or the offer has no suffix.
    /// </summary>
    private static string GetDisplayNameExtraSuffix(O365LicenseStatisticsItemUi subscription) =>
        subscription.Offer?.DisplayNameExtraSuffix ?? string.Empty;
}
