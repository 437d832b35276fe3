/*
 * Renders one day's hours total as a cell: a link to that day's check-in edit page when an account
 * id is given, or a plain anchor otherwise. Both paths use GetCheckinHoursClass for the CSS class
 * and RenderHoursContent for the icons, the optional mobile title and the formatted time, so the
 * visible content is the same in either wrapper. Flags passed in by the parent decide which
 * indicators appear, and the component keeps no state of its own.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public class TotalCell : ComponentBase
{
    [Parameter]
    public required DateTimeOffset Day { get; set; }

    [Parameter]
    public required TimeSpan Total { get; set; }

    [Parameter]
    public int? AccountId { get; set; }

    [Parameter]
    public RenderFragment? MobileTitle { get; set; }

    [Parameter]
    public bool IsLocked { get; set; }

    [Parameter]
    public bool HasPendingApprovalRequest { get; set; }

    [Parameter]
    public bool IsPortalColumn { get; set; }

    [Parameter]
    public bool HasApprovedPto { get; set; }

    [Parameter]
    public string? PtoTitle { get; set; }

    [Parameter]
    public string? PtoHoursTitle { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null AccountId compares false here, as do zero and negative ids, so all of these fall
        // through to the anchor below.
        if (AccountId > 0)
        {
            // The edit URL carries the account id and the day as query parameters.
            var queryParams = new QueryParams
            {
                { QueryParam.CheckIn_User, AccountId.ToString() },
                { QueryParam.CheckIn_Date, DateTimeExtensions.ToInvariantDayString(Day) }
            };

            builder.OpenComponent<LinkButton>(0);
            // A locked day still renders the link, but in its disabled state.
            builder.AddComponentParameter(1, "Disabled", IsLocked);
            builder.AddComponentParameter(2, "Url", UrlInfo.BuildUrl(Control.CheckIn_Edit, null, null, null, queryParams));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(4, "span");
                childBuilder.AddAttribute(5, "class", GetCheckinHoursClass());
                RenderHoursContent(childBuilder);
                childBuilder.CloseElement();
            }));
            builder.CloseComponent();
            // Returning here keeps the fallback anchor from being rendered as well.
            return;
        }

        // The fallback has no href, so it only repeats the styling and content of the link
        // version.
        builder.OpenElement(6, "a");
        builder.AddAttribute(7, "class", GetCheckinHoursClass());
        RenderHoursContent(builder);
        builder.CloseElement();
    }

    private void RenderHoursContent(RenderTreeBuilder builder)
    {
        if (HasPendingApprovalRequest)
        {
            builder.AddMarkupContent(10, "<i class=\"exclamation fas fa-exclamation\"></i>");
        }

        // The umbrella icon marks a PTO day with no hours. Once there are hours, PTO is shown by
        // the pto-hours span below instead.
        if (HasApprovedPto && Total == TimeSpan.Zero)
        {
            builder.OpenElement(11, "i");
            builder.AddAttribute(12, "class", IconsHelper.Class(IconUi.UmbrellaBeach) + " pto-indicator");
            builder.AddAttribute(13, "title", PtoTitle);
            builder.CloseElement();
        }

        if (MobileTitle != null)
        {
            builder.AddContent(14, MobileTitle);
        }

        // A zero total renders a non-breaking space instead of a time, so the cell shows no
        // number. This branch is checked before the PTO one.
        if (Total == TimeSpan.Zero)
        {
            builder.AddMarkupContent(15, "<span>&nbsp;</span>");
        }
        else if (HasApprovedPto)
        {
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "pto-hours");
            builder.AddAttribute(18, "title", PtoHoursTitle);
            builder.AddContent(19, TimeSpanHelper.ToShortTimeString(Total));
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(20, "span");
            builder.AddContent(21, TimeSpanHelper.ToShortTimeString(Total));
            builder.CloseElement();
        }
    }

    private string GetCheckinHoursClass()
    {
        var classValue = "checkin-hours";

        // Only the portal column is colour-coded, and only for non-zero totals. The thresholds are
        // strict: exactly 10h gets no extra class, 10.5h gets yellow, exactly 12h is still yellow,
        // and 12.25h gets red.
        if (IsPortalColumn && Total != TimeSpan.Zero)
        {
            var hours = Total.TotalHours;
            if (hours > 12)
            {
                classValue += " portal-hours-red";
            }
            else if (hours > 10)
            {
                classValue += " portal-hours-yellow";
            }
        }

        return classValue;
    }
}
