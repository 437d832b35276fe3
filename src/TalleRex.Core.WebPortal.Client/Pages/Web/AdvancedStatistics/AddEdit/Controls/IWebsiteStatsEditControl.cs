using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.AdvancedStatistics.AddEdit.Controls;

/// <summary>
/// The provider editor of a statistics site, found by its provider's editor name in this namespace:
/// the add/edit page asks it to validate, then lets it copy its fields into the site sent on save.
/// </summary>
public interface IWebsiteStatsEditControl
{
    Task<bool> ValidStats();

    void SaveStats(StatsSiteUi statsSite);
}
