/*
 * Code-behind for the week diagram demo, holding one fixed sample count per weekday.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Widgets;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class WeekDiagramShowcase : ComponentBase
{
    /// <summary>
    /// Keys every DayOfWeek value exactly once, listed Monday first and Sunday last.
    /// </summary>
    private readonly Dictionary<DayOfWeek, int> _data = new()
    {
        [DayOfWeek.Monday] = 12,
        [DayOfWeek.Tuesday] = 18,
        [DayOfWeek.Wednesday] = 7,
        [DayOfWeek.Thursday] = 24,
        [DayOfWeek.Friday] = 31,
        [DayOfWeek.Saturday] = 9,
        [DayOfWeek.Sunday] = 4
    };
}
