/*
 * Renders one column header of a week grid: an optional date line above a stack of localized row
 * titles. A plain column lists the Portal, CW and PTO titles. A total column (IsTotal) adds UR and
 * OT and puts the extra "total" class on both its outer container and its title container.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components
{
    public class WeekColumn : ComponentBase
    {
        [Parameter]
        public string Date { get; set; }
        [Parameter]
        public bool IsTotal { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            {
                __builder.OpenElement(0, "div");
                // The class becomes "week-day total" for a total column and "week-day " with a
                // trailing space otherwise. The title container further down follows the same
                // pattern.
                __builder.AddAttribute(1, "class", "week-day " + ((IsTotal) ? "total" : string.Empty));
                __builder.AddAttribute(2, "b-i7n41mcme4");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "day-date");
                __builder.AddAttribute(5, "b-i7n41mcme4");
                // With a null or empty Date the day-date container is still rendered and only its
                // inner line is left out, so the titles start at the same place in every column.
                if (!string.IsNullOrEmpty(Date))
                {
                    {
                        __builder.OpenElement(6, "div");
                        __builder.AddAttribute(7, "b-i7n41mcme4");
                        __builder.AddContent(8, Date);
                        __builder.CloseElement();
                    }
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(9, "\r\n    ");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "title-container " + ((IsTotal) ? "total" : string.Empty));
                __builder.AddAttribute(12, "b-i7n41mcme4");
                __builder.OpenElement(13, "div");
                __builder.AddAttribute(14, "b-i7n41mcme4");
                __builder.AddContent(15, LocalizationHelper.Localize<WeekColumn>(this, "Portal"));
                __builder.CloseElement();
                __builder.AddMarkupContent(16, "\r\n        ");
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "b-i7n41mcme4");
                __builder.AddContent(19, LocalizationHelper.Localize<WeekColumn>(this, "CW"));
                __builder.CloseElement();
                __builder.AddMarkupContent(20, "\r\n        ");
                __builder.OpenElement(21, "div");
                __builder.AddAttribute(22, "b-i7n41mcme4");
                __builder.AddContent(23, LocalizationHelper.Localize<WeekColumn>(this, "PTO"));
                __builder.CloseElement();
                // Only a total column gets these two extra title rows. A plain column ends after
                // PTO.
                if (IsTotal)
                {
                    {
                        __builder.OpenElement(24, "div");
                        __builder.AddAttribute(25, "b-i7n41mcme4");
                        __builder.AddContent(26, LocalizationHelper.Localize<WeekColumn>(this, "UR"));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(27, "\r\n            ");
                        __builder.OpenElement(28, "div");
                        __builder.AddAttribute(29, "b-i7n41mcme4");
                        __builder.AddContent(30, LocalizationHelper.Localize<WeekColumn>(this, "OT"));
                        __builder.CloseElement();
                    }
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }
}
