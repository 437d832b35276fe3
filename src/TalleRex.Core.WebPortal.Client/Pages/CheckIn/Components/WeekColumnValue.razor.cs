/*
 * Lays out one week day from a WeekDayModel as a column of three TotalCell components: the portal
 * total, a second total and the PTO total. All three get the same day, account and lock state, so
 * each links to the same check-in edit page. Only the first gets the colour thresholds and the
 * pending-approval flag, and only the third gets the PTO flags and tooltips. MobileTitleFragment
 * supplies each cell's mobile label.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public class WeekColumnValue : ComponentBase
{
    [Parameter]
    public WeekDayModel? WeekDay { get; set; }

    [Parameter]
    public int? AccountId { get; set; }

    [Parameter]
    public bool IsLocked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a model there is no day to show, so the column renders nothing.
        if (WeekDay == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "week-column");

        builder.OpenComponent<TotalCell>(2);
        builder.AddComponentParameter(3, "Day", WeekDay.Day);
        builder.AddComponentParameter(4, "Total", WeekDay.Total);
        builder.AddComponentParameter(5, "AccountId", AccountId);
        builder.AddComponentParameter(6, "IsLocked", IsLocked);
        // Any item with a pending approval request puts the exclamation icon on the portal cell,
        // and an empty Items list gives false.
        builder.AddComponentParameter(7, "HasPendingApprovalRequest", WeekDay.Items.Any(x => x.HasPendingApprovalRequest));
        // This is true only for this cell, so only the portal total turns yellow above 10 hours
        // and red above 12.
        builder.AddComponentParameter(8, "IsPortalColumn", true);
        builder.AddComponentParameter(9, "MobileTitle", MobileTitleFragment("Portal"));
        builder.CloseComponent();

        builder.OpenComponent<TotalCell>(10);
        builder.AddComponentParameter(11, "Day", WeekDay.Day);
        builder.AddComponentParameter(12, "Total", WeekDay.ConnectWiseTotal);
        builder.AddComponentParameter(13, "AccountId", AccountId);
        builder.AddComponentParameter(14, "IsLocked", IsLocked);
        builder.AddComponentParameter(15, "IsPortalColumn", false);
        builder.AddComponentParameter(16, "MobileTitle", MobileTitleFragment("CW"));
        builder.CloseComponent();

        builder.OpenComponent<TotalCell>(17);
        builder.AddComponentParameter(18, "Day", WeekDay.Day);
        builder.AddComponentParameter(19, "Total", WeekDay.ConnectWisePTOTotal);
        builder.AddComponentParameter(20, "AccountId", AccountId);
        builder.AddComponentParameter(21, "IsLocked", IsLocked);
        builder.AddComponentParameter(22, "IsPortalColumn", false);
        // The PTO flags and localized tooltips go only to this cell. The other two keep the
        // defaults, so they never show the umbrella icon or the pto-hours styling.
        builder.AddComponentParameter(23, "HasApprovedPto", WeekDay.HasApprovedPto);
        builder.AddComponentParameter(24, "PtoTitle", LocalizationHelper.Localize<WeekColumnValue>(this, "OnPto", null));
        builder.AddComponentParameter(25, "PtoHoursTitle", LocalizationHelper.Localize<WeekColumnValue>(this, "PtoHoursTooltip", null));
        builder.AddComponentParameter(26, "MobileTitle", MobileTitleFragment("PTO"));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment that renders a span holding the localized text for key. The lookup runs
    /// when the cell renders the fragment, not when the fragment is created.
    /// </summary>
    private RenderFragment MobileTitleFragment(string key) => titleBuilder =>
    {
        titleBuilder.OpenElement(0, "span");
        titleBuilder.AddAttribute(1, "class", "mobile-title");
        titleBuilder.AddContent(2, LocalizationHelper.Localize<WeekColumnValue>(this, key, null));
        titleBuilder.CloseElement();
    };
}
