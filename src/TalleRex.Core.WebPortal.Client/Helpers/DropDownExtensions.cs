/*
 * Builds the lunch dropdown list for check-in screens, keeping the user's current lunch visible
 * and always leading with a "no lunch" entry, and picks the URL a check-in edit dialog returns to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class DropDownExtensions
{
    public static List<DropdownItem<LunchReserveUi>> ToDropDownItems(this List<LunchReserveUi> lunches,
        LunchReserveUi? currentLunch)
    {
        // A null list gives an empty one; each lunch's unavailability is passed as the item's
        // third argument.
        var items = lunches?
            .Select(l => new DropdownItem<LunchReserveUi>(l, l.Title, !l.IsAvailable))
            .ToList() ?? [];

        var add = items.Count == 0 && currentLunch != null;
        // Comparisons against a null current lunch are false, so only a real current lunch whose
        // start lies before the earliest or after the latest listed start counts as out of range;
        // one within that span is not re-added.
        var currentOutOfRange = lunches is { Count: > 0 } &&
                                (currentLunch?.StartDate < lunches.Min(l => l.StartDate) ||
                                 currentLunch?.StartDate > lunches.Max(l => l.StartDate));

        if (add || currentOutOfRange)
            items.Insert(0,
                new DropdownItem<LunchReserveUi>(currentLunch,
                    $"{currentLunch?.StartDate.ToShortTimeString()} - {currentLunch?.EndDate.ToShortTimeString()}", true));

        // Inserted last at index 0, so the null "no lunch" entry comes before the re-added current
        // lunch.
        items.Insert(0, new DropdownItem<LunchReserveUi>(null, LocalizationHelper.Localize(typeof(LunchReserveUi), "NoLunch", null)));

        return items;
    }

    /// <summary>
    ///     Returns the URL to navigate back to when exiting a CheckIn edit dialog.
    ///     Uses the optional "from" nav param if it names a known origin page,
    ///     otherwise falls back to the current CheckIn page.
    /// </summary>
    public static string GetBackUrl(this string? fromPage, int? userId, DateTime date)
    {
        // Only a match with the CheckIn edit control's name leads back to that page, with the user
        // id and the date as yyyy-MM-dd query values; a null userId gives a null user value.
        return fromPage.EqualsIgnoreCase(Control.CheckIn_Edit.Name)
            ? UrlInfo.BuildUrl(Control.CheckIn_Edit,
                queryParams: new QueryParams
                {
                    { QueryParam.CheckIn_User, userId?.ToString() },
                    { QueryParam.CheckIn_Date, date.ToInvariantDayString() }
                })
            : UrlInfo.BuildUrl(Control.CheckIn_Current);
    }
}
