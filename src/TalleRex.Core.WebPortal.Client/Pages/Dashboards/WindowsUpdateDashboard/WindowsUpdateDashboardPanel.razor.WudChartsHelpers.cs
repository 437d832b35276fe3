/*
 * Maps each update status to localized label and description text for the charts. Any status value
 * outside Current, Exposed and Critical falls through to the Unknown text. Quality descriptions
 * are formatted with the current day thresholds, so their wording follows the thresholds in use.
 */
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel
{
    private string StatusLabel(WudStatus status) => status switch
    {
        WudStatus.Current => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "StatusCurrent"),
        WudStatus.Exposed => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "StatusExposed"),
        WudStatus.Critical => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "StatusCritical"),
        _ => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "StatusUnknown")
    };

    private string FeatureDesc(WudStatus status) => status switch
    {
        WudStatus.Current => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "FeatureCurrentDesc"),
        WudStatus.Exposed => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "FeatureExposedDesc"),
        WudStatus.Critical => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "FeatureCriticalDesc"),
        _ => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "FeatureUnknownDesc")
    };

    /// <summary>
    /// Exposed is given one past the current maximum together with the exposed maximum, and
    /// Critical is given the exposed maximum. With the defaults 7 and 15, Current receives 7,
    /// Exposed receives 8 and 15, and Critical receives 15, so the texts change as soon as the
    /// thresholds change.
    /// </summary>
    private string QualityDesc(WudStatus status) => status switch
    {
        WudStatus.Current => LocalizationHelper.LocalizeFormat<WindowsUpdateDashboardPanel>(this, "QualityCurrentDesc", _qualityCurrentMaxDays),
        WudStatus.Exposed => LocalizationHelper.LocalizeFormat<WindowsUpdateDashboardPanel>(this, "QualityExposedDesc", _qualityCurrentMaxDays + 1, _qualityExposedMaxDays),
        WudStatus.Critical => LocalizationHelper.LocalizeFormat<WindowsUpdateDashboardPanel>(this, "QualityCriticalDesc", _qualityExposedMaxDays),
        _ => LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "QualityUnknownDesc")
    };
}
