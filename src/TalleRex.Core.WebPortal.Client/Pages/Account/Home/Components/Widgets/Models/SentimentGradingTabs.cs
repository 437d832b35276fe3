/*
 * Enumerates the five tab choices of the sentiment grading widget.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;

public enum SentimentGradingTabs
{
    Top5Customers,
    SentimentTrend,
    TopContributors,
    NegativeTrend,
    NegativePerResource
}
