/*
 * Renders one ticket activity entry in one of three layouts, checked in this order: a
 * ticket-opened block when Type is TicketOpened, a compact system line when Role is System, and
 * otherwise an avatar beside a bubble with author, time and body. The outer div's class always
 * ends with a role suffix from RoleClass. Every layout shows a relative timestamp from When(),
 * which reads the current clock at render time, so the text changes only when the component
 * re-renders.
 */
using System; using System.Collections.Generic;

using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Client.Shared.Ui;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Single row in the activity feed.
/// </summary>
public class ActivityItem : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
        __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "activity-item activity-" + RoleClass);
        __builder.AddAttribute(2, "b-83dk2hot6t");
        // Type is tested before Role, so an opened entry uses this layout even when its role is
        // System.
        if (Item.Type == ActivityItemTypeUi.TicketOpened)
        {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "activity-opened");
            __builder.AddAttribute(5, "b-83dk2hot6t");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "activity-opened-meta");
            __builder.AddAttribute(8, "b-83dk2hot6t");
            __builder.OpenElement(9, "i");
            __builder.AddAttribute(10, "class", "fal " + IconForType(Item.Type));
            __builder.AddAttribute(11, "b-83dk2hot6t");
            __builder.CloseElement();
            __builder.AddMarkupContent(12, "\r\n                ");
            __builder.OpenElement(13, "span");
            __builder.AddAttribute(14, "b-83dk2hot6t");
            __builder.AddContent(15, LocalizationHelper.Localize<ActivityItem>(this, "TicketOpened"));
            __builder.CloseElement();
            __builder.AddMarkupContent(16, "\r\n                ");
            __builder.OpenElement(17, "span");
            __builder.AddAttribute(18, "class", "activity-when");
            __builder.AddAttribute(19, "b-83dk2hot6t");
            __builder.AddMarkupContent(20, "· ");
            __builder.AddContent(21, When());
            __builder.CloseElement();
            __builder.CloseElement();
            // The body block is left out for null, empty or whitespace-only text, while the other
            // two layouts always render Body.
            if (!string.IsNullOrWhiteSpace(Item.Body))
            {
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "activity-body");
                __builder.AddAttribute(24, "b-83dk2hot6t");
                __builder.AddContent(25, Item.Body);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
        else if (Item.Role == ActivityRoleUi.System)
        {
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "activity-system");
            __builder.AddAttribute(28, "b-83dk2hot6t");
            __builder.OpenElement(29, "i");
            __builder.AddAttribute(30, "class", "fal " + IconForType(Item.Type));
            __builder.AddAttribute(31, "b-83dk2hot6t");
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n            ");
            __builder.OpenElement(33, "span");
            __builder.AddAttribute(34, "b-83dk2hot6t");
            __builder.AddContent(35, Item.Body);
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\r\n            ");
            __builder.OpenElement(37, "span");
            __builder.AddAttribute(38, "class", "activity-when");
            __builder.AddAttribute(39, "b-83dk2hot6t");
            __builder.AddMarkupContent(40, "· ");
            __builder.AddContent(41, When());
            __builder.CloseElement();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenComponent<Avatar>(42);
            __builder.AddComponentParameter(43, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Item.Author));
            // Only Technician maps to the technician avatar; any other role that reaches this
            // branch becomes Customer, since System was taken by the branch above.
            __builder.AddComponentParameter(44, "Role", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Avatar.AvatarRole>(Item.Role == ActivityRoleUi.Technician ? Avatar.AvatarRole.Technician : Avatar.AvatarRole.Customer));
            __builder.AddComponentParameter(45, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(32));
            __builder.CloseComponent();
            __builder.AddMarkupContent(46, "\r\n        ");
            __builder.OpenElement(47, "div");
            __builder.AddAttribute(48, "class", "activity-bubble");
            __builder.AddAttribute(49, "b-83dk2hot6t");
            __builder.OpenElement(50, "div");
            __builder.AddAttribute(51, "class", "activity-meta");
            __builder.AddAttribute(52, "b-83dk2hot6t");
            __builder.OpenElement(53, "span");
            __builder.AddAttribute(54, "class", "activity-author");
            __builder.AddAttribute(55, "b-83dk2hot6t");
            __builder.AddContent(56, Item.Author);
            __builder.CloseElement();
            __builder.AddMarkupContent(57, "\r\n                ");
            __builder.OpenElement(58, "span");
            __builder.AddAttribute(59, "class", "activity-when");
            __builder.AddAttribute(60, "b-83dk2hot6t");
            __builder.AddContent(61, When());
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(62, "\r\n            ");
            __builder.OpenElement(63, "div");
            __builder.AddAttribute(64, "class", "activity-body");
            __builder.AddAttribute(65, "b-83dk2hot6t");
            __builder.AddContent(66, Item.Body);
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Marked EditorRequired: the render code reads Item's members with no null check, so a parent
    /// must always supply it.
    /// </summary>
    [Parameter, EditorRequired]
    public TicketActivityUi Item { get; set; } = default!;

    /// <summary>
    /// Any role other than Technician or System falls back to the customer class.
    /// </summary>
    private string RoleClass => Item.Role switch
    {
        ActivityRoleUi.Technician => "activity-tech",
        ActivityRoleUi.System => "activity-system",
        _ => "activity-customer"
    };

    /// <summary>
    /// Unlisted types fall back to the same comment icon as Action; the result is appended after
    /// the "fal " class prefix.
    /// </summary>
    private static string IconForType(ActivityItemTypeUi t) => t switch
    {
        ActivityItemTypeUi.Action => "fa-comment",
        ActivityItemTypeUi.StatusChange => "fa-stream",
        ActivityItemTypeUi.TicketOpened => "fa-plus",
        ActivityItemTypeUi.ScheduleEntry => "fa-calendar-alt",
        _ => "fa-comment"
    };

    /// <summary>
    /// Buckets the time elapsed since Item.When and truncates toward zero. For example, 59 seconds
    /// shows "just now", 150 minutes gives TotalHours 2.5 and so 2 hours ago, and 6.9 days shows 6
    /// days ago. From 7 days on it shows the local absolute time.
    /// </summary>
    private string When()
    {
        // Both operands are DateTimeOffset, so the subtraction compares instants whatever offset
        // Item.When carries. A future When gives a negative delta, which passes the first test and
        // shows as "just now".
        var delta = DateTimeOffset.UtcNow - Item.When;
        if (delta.TotalMinutes < 1)    return LocalizationHelper.Localize<ActivityItem>(this, "JustNow");
        if (delta.TotalMinutes < 60)   return LocalizationHelper.LocalizeFormat<ActivityItem>(this, "MinutesAgo", (int)delta.TotalMinutes);
        if (delta.TotalHours   < 24)   return LocalizationHelper.LocalizeFormat<ActivityItem>(this, "HoursAgo", (int)delta.TotalHours);
        if (delta.TotalDays    < 7)    return LocalizationHelper.LocalizeFormat<ActivityItem>(this, "DaysAgo", (int)delta.TotalDays);
        // Converted to the local time zone where the code runs; the pattern has no year and uses
        // the current culture's month and AM/PM names.
        return Item.When.LocalDateTime.ToString("MMM d, h:mm tt");
    }
}
