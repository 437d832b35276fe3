/*
 * One named series: a label, a color string and a list of double values, each starting non-null.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs.Models;

public class CustomerSentimentData
{
    public string Name { get; set; } = string.Empty;
    public string Color { get; set; } = string.Empty;
    public List<double> Data { get; set; } = new();
}
