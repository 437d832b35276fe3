/*
 * Holds the panel's filter, threshold and option state, and turns the loaded aggregates into the
 * lists that the charts and cards render. The four hash sets hold the user's filter picks and go
 * into every aggregate and device-page request. The option arrays are refilled from each aggregate
 * response. The threshold fields start at defaults and are later replaced by server or settings
 * values. Every segment and reason list is rebuilt from `_aggregates` on each read, and each
 * returns an empty list until the first aggregate load finishes.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel
{
    /// <summary>
    /// Filled only in general mode, from the orgs call during initialization; in org-scoped mode it
    /// stays empty, so the picker offers only the all-customers entry.
    /// </summary>
    private WudOrgUi[] _orgs = [];
    private WudAggregatesUi? _aggregates;
    private SimpleTable<WudDeviceUi>? _table;

    /// <summary>
    /// Cleared only after the first aggregate load in OnInitializedAsync completes.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Selected filter values, sent with both aggregate and device-page requests; ToggleOption
    /// flips one value in or out, and OnOrgSelected clears them all.
    /// </summary>
    private HashSet<string> _osTypes = new();
    private HashSet<string> _osEditions = new();
    private HashSet<string> _osDisplayVersions = new();
    private HashSet<string> _locations = new();

    /// <summary>
    /// Defaults used until OnInitializedAsync stores the server thresholds; OnSettingsSaved also
    /// overwrites them, and QualityDesc formats its text from them.
    /// </summary>
    private int _qualityCurrentMaxDays = 7;
    private int _qualityExposedMaxDays = 15;

    /// <summary>
    /// Fixed in code, whereas the other option arrays are replaced by ApplyFilterOptions after each
    /// aggregate load.
    /// </summary>
    private readonly string[] _osTypeOptions = ["Windows 11", "Windows 10", "Windows Server"];
    private string[] _osEditionOptions = [];
    private string[] _osDisplayVersionOptions = [];
    private string[] _locationOptions = [];

    /// <summary>
    /// Each entry must be six hex digits after '#', because HexA parses the colours by position.
    /// </summary>
    private static readonly Dictionary<WudStatus, string> StatusColors = new()
    {
        [WudStatus.Current] = "#4caf82",
        [WudStatus.Exposed] = "#e8a23e",
        [WudStatus.Critical] = "#e05b5b",
        [WudStatus.Unknown] = "#7c7c88",
    };

    /// <summary>
    /// The "0" entry comes first. Picking it sets `_selectedOrgItemId` to 0, which IsCustomerScoped
    /// treats as not scoped to one customer.
    /// </summary>
    private Select2Item[] OrgItems =>
        new[] { new Select2Item("0", "All customers") }
            .Concat(_orgs.Select(o => new Select2Item(o.OrgItemId.ToString(), o.Name)))
            .ToArray();

    /// <summary>
    /// The rows keep the order Current, Exposed, Critical, Unknown, and each row looks up
    /// StatusColors by key, so all four keys must stay in that dictionary.
    /// </summary>
    private List<(string Color, string Label, string Desc, int Count)> FeatureSegments =>
        _aggregates is null ? [] : new List<(string Color, string Label, string Desc, int Count)>
        {
            (StatusColors[WudStatus.Current], StatusLabel(WudStatus.Current), FeatureDesc(WudStatus.Current), _aggregates.FeatureCurrent),
            (StatusColors[WudStatus.Exposed], StatusLabel(WudStatus.Exposed), FeatureDesc(WudStatus.Exposed), _aggregates.FeatureExposed),
            (StatusColors[WudStatus.Critical], StatusLabel(WudStatus.Critical), FeatureDesc(WudStatus.Critical), _aggregates.FeatureCritical),
            (StatusColors[WudStatus.Unknown], StatusLabel(WudStatus.Unknown), FeatureDesc(WudStatus.Unknown), _aggregates.FeatureUnknown),
        };

    private List<(string Color, string Label, string Desc, int Count)> QualitySegments =>
        _aggregates is null ? [] : new List<(string Color, string Label, string Desc, int Count)>
        {
            (StatusColors[WudStatus.Current], StatusLabel(WudStatus.Current), QualityDesc(WudStatus.Current), _aggregates.QualityCurrent),
            (StatusColors[WudStatus.Exposed], StatusLabel(WudStatus.Exposed), QualityDesc(WudStatus.Exposed), _aggregates.QualityExposed),
            (StatusColors[WudStatus.Critical], StatusLabel(WudStatus.Critical), QualityDesc(WudStatus.Critical), _aggregates.QualityCritical),
            (StatusColors[WudStatus.Unknown], StatusLabel(WudStatus.Unknown), QualityDesc(WudStatus.Unknown), _aggregates.QualityUnknown),
        };

    /// <summary>
    /// Colours here are literals rather than StatusColors entries, so they are kept separate from
    /// the status palette.
    /// </summary>
    private List<(string Color, string Label, string Desc, int Count)> CloudUpdateSegments =>
        _aggregates is null ? [] : new List<(string Color, string Label, string Desc, int Count)>
        {
            ("#4caf50", "Ready (WUfB + Autopatch)", "Device ready and a qualifying Autopatch license is assigned", _aggregates.CloudUpdateReadyForWufbAndAutopatch),
            ("#5c9ee6", "Ready (WUfB only)", "Device ready, no qualifying Autopatch license", _aggregates.CloudUpdateReadyForWufb),
            ("#e53935", "Not Ready", "Blocked - see the reasons below (Entra join / Intune enrollment / OS build / domain GPO)", _aggregates.CloudUpdateNotReady),
            ("#7c7c88", "Not Evaluated", "No readiness data yet", _aggregates.CloudUpdateNotEvaluated),
        };

    /// <summary>
    /// Labels come from localization keys and counts come from `_aggregates`; the license and
    /// transition lists below are built the same way.
    /// </summary>
    private List<(string Reason, int Count)> CloudUpdateReasonItems =>
        _aggregates is null ? [] : new List<(string, int)>
        {
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "NotEntraJoined"), _aggregates.CloudUpdateNotEntraJoined),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "NotInIntune"), _aggregates.CloudUpdateNotIntuneEnrolled),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "UnsupportedOs"), _aggregates.CloudUpdateUnsupportedOsBuild),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "DomainGpo"), _aggregates.CloudUpdateGpoManaged),
        };

    private List<(string Reason, int Count)> CloudUpdateLicenseItems =>
        _aggregates is null ? [] : new List<(string, int)>
        {
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "NoQualifyingLicense"), _aggregates.CloudUpdateNoQualifyingLicense),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "NoIntunePrimaryUser"), _aggregates.CloudUpdateNoResolvableUser),
        };

    private List<(string Reason, int Count)> CloudUpdateTransitionItems =>
        _aggregates is null ? [] : new List<(string, int)>
        {
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "Pending"), _aggregates.CloudUpdateTransitionPending),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "Completed"), _aggregates.CloudUpdateTransitionCompleted),
            (LocalizationHelper.Localize<WindowsUpdateDashboardPanel>(this, "Error"), _aggregates.CloudUpdateTransitionError),
        };
}
