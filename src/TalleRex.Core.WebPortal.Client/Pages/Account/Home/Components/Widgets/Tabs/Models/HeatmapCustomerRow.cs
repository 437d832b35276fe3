/*
 * Two data shapes with no behavior: a row with a name, a list of cells and an average score, and a
 * cell with a date string, value, color and HasValue flag.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs.Models;

public class HeatmapCustomerRow
{
    public string Name { get; set; } = "";
    public List<HeatmapCell> Cells { get; set; } = new();
    public double AverageScore { get; set; }
}

public class HeatmapCell
{
    public string Date { get; set; } = "";
    public double Value { get; set; }
    public string Color { get; set; } = "";
    public bool HasValue { get; set; }
}
