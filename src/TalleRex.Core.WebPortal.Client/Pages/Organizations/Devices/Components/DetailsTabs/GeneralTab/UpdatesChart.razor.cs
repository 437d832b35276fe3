/*
 * Builds a donut chart and a matching legend that summarize a device's updates by category. On
 * initialization the component reads the page body class to detect the dark skin and collects the
 * titles of failed updates, with any trailing " (0x" error suffix removed. It then fills the
 * legend entries and the chart slices in the same fixed category order. Every category except the
 * failed one leaves out updates whose title matches a failed title, so an update that failed is
 * counted only once. The legend keeps zero-count categories, while the chart drops them.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
    /// <summary>
    /// Pairs an area-chart configuration with the data object it plots.
    /// </summary>
    internal sealed class TileChartConfig
    {
        public AreaConfig Config { get; init; }

        public object Data { get; init; }
    }

    public partial class UpdatesChart
    {
        /// <summary>
        /// When this is null, every category count becomes zero, so the legend shows only zeros and
        /// the chart gets no data rows.
        /// </summary>
        [Parameter] public UpdatesUi? Updates { get; set; }

        [Inject] private CommonJS CommonJs { get; set; }

        private record UpdateLegendItem(string Name, int Count, string Severity, string IconClass);
        /// <summary>
        /// Stays null until ChartConfig runs during initialization.
        /// </summary>
        private ChartConfig<string, PieConfig, object>? _config;
        /// <summary>
        /// Holds one entry per category, including zero counts, in the same order the chart uses.
        /// </summary>
        private List<UpdateLegendItem> _legendItems = [];
        /// <summary>
        /// Holds failed update titles without their error-code suffix. ExcludeFailedCount compares
        /// against them ignoring case.
        /// </summary>
        private List<string> _failedBaseTitles = [];
        private bool _isLoading;
        /// <summary>
        /// Sum of all legend counts, including the failed count.
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// Decides the slice border color in ChartConfig, so it must be set before that method
        /// runs.
        /// </summary>
        private bool _isDarkTheme;

        /// <summary>
        /// Colors are given by severity: danger for failed, critical and security, warning for
        /// drivers, and info for the rest.
        /// </summary>
        private const string ColorDanger = "#DE3730";
        private const string ColorWarning = "#FABD1B";
        private const string ColorInfo = "#21B6F8";


        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The flag is raised before the awaited JavaScript call, so any render that happens
            // during the await sees the loading state.
            _isLoading = true;

            var bodyClass = await CommonJs.GetBodyClassName();
            _isDarkTheme = bodyClass.Contains("mod-skin-dark");

            // A null Updates or null FailedUpdates gives an empty list, and failed entries with a
            // null title are skipped.
            _failedBaseTitles = Updates?.FailedUpdates?
                .Where(u => u.Title != null)
                .Select(u => StripErrorCode(u.Title!))
                .ToList() ?? [];

            // Both builders read _failedBaseTitles and _isDarkTheme, so they must run after those
            // fields are filled above.
            BuildLegendItems();
            ChartConfig();

            _isLoading = false;
        }

        /// <summary>
        /// Cuts the title at the last " (0x", ignoring case, so "Some Update (0x1234)" becomes
        /// "Some Update". Because the check is idx &gt; 0, a title that begins with the marker is
        /// returned unchanged.
        /// </summary>
        private static string StripErrorCode(string title)
        {
            var idx = title.LastIndexOf(" (0x", StringComparison.OrdinalIgnoreCase);
            return idx > 0 ? title[..idx] : title;
        }

        /// <summary>
        /// Counts the entries whose title does not equal any stripped failed title, ignoring case.
        /// Entries with a null title always count. For example, three updates, one of which shares
        /// a failed title, give 2.
        /// </summary>
        private int ExcludeFailedCount(List<Update>? list)
        {
            if (list == null || list.Count == 0) return 0;
            // With no failed titles there is nothing to exclude, so the plain count is returned.
            if (_failedBaseTitles.Count == 0) return list.Count;
            return list.Count(u => u.Title == null ||
                !_failedBaseTitles.Any(f => u.Title.Equals(f, StringComparison.OrdinalIgnoreCase)));
        }

        private void BuildLegendItems()
        {
            // The failed category uses the raw list count, without exclusion, because these titles
            // are the ones the other categories are checked against.
            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.FailedUpdates),
                Updates?.FailedUpdates?.Count,
                severity: "danger",
                iconClass: "brilalin-danger"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.CriticalUpdates),
                ExcludeFailedCount(Updates?.CriticalUpdates),
                severity: "danger",
                iconClass: "brilalin-danger"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.SecurityUpdates),
                ExcludeFailedCount(Updates?.SecurityUpdates),
                severity: "danger",
                iconClass: "brilalin-danger"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Drivers),
                ExcludeFailedCount(Updates?.Drivers),
                severity: "warning",
                iconClass: "brilalin-danger"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.ServicePacks),
                ExcludeFailedCount(Updates?.ServicePacks),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.DefinitionUpdates),
                ExcludeFailedCount(Updates?.DefinitionUpdates),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.FeaturePacks),
                ExcludeFailedCount(Updates?.FeaturePacks),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Tools),
                ExcludeFailedCount(Updates?.Tools),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.UpdateRollups),
                ExcludeFailedCount(Updates?.UpdateRollups),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            AddLegendItem(
                LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Updates),
                ExcludeFailedCount(Updates?.Updates),
                severity: "info",
                iconClass: "brilalin-info-circle"
            );

            // Because failed updates are left out of the other categories, this total counts each
            // failed update once.
            _totalCount = _legendItems.Sum(x => x.Count);
        }

        /// <summary>
        /// A null count is stored as 0, so every category always gets a legend entry.
        /// </summary>
        private void AddLegendItem(string name, int? count, string severity, string iconClass)
        {
            _legendItems.Add(new UpdateLegendItem(
                Name: name,
                Count: count ?? 0,
                Severity: severity,
                IconClass: iconClass
            ));
        }

        private void ChartConfig()
        {
            // The color for each slice travels with its row, so filtering keeps every color
            // aligned with its slice.
            var items = new List<(string Name, int Count, string Color)>();

            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.FailedUpdates), Updates?.FailedUpdates?.Count, ColorDanger);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.CriticalUpdates), ExcludeFailedCount(Updates?.CriticalUpdates), ColorDanger);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.SecurityUpdates), ExcludeFailedCount(Updates?.SecurityUpdates), ColorDanger);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Drivers), ExcludeFailedCount(Updates?.Drivers), ColorWarning);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.ServicePacks), ExcludeFailedCount(Updates?.ServicePacks), ColorInfo);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.DefinitionUpdates), ExcludeFailedCount(Updates?.DefinitionUpdates), ColorInfo);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.FeaturePacks), ExcludeFailedCount(Updates?.FeaturePacks), ColorInfo);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Tools), ExcludeFailedCount(Updates?.Tools), ColorInfo);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.UpdateRollups), ExcludeFailedCount(Updates?.UpdateRollups), ColorInfo);
            AddChartItem(items, LocalizationHelper.Localize<AgentInfoTab>(AgentInfoTab.Updates), ExcludeFailedCount(Updates?.Updates), ColorInfo);

            // The chart has a fixed 140 by 140 size, no padding, and an inner radius of 0.64,
            // which makes it a ring. Its built-in legend and labels are hidden, and the statistic
            // is set to null.
            _config = new ChartConfig<string, PieConfig, object>()
            {
                Config = new PieConfig()
                {
                    AngleField = "value",
                    ColorField = "name",
                    AutoFit = false,
                    Radius = 1,
                    InnerRadius = 0.64,
                    Height = 140,
                    Width = 140,
                    Padding = new int[] { 0, 0, 0, 0 },
                    AppendPadding = 0,
                    Color = items.Select(x => x.Color).ToArray(),
                    Legend = new Legend() { Visible = false },
                    Label = new PieLabelConfig()
                    {
                        Visible = false,
                        Type = "none",
                        Style = new TextStyle() { FontSize = 0 },
                    },
                    PieStyle = new GraphicStyle
                    {
                        Stroke = _isDarkTheme ? "#393B43" : "#ffffff",
                        LineWidth = 2
                    },
                    Tooltip = new Tooltip(),
                    Statistic = null
                },
                Data = items.Select(x => new { name = x.Name, value = x.Count }).ToArray()
            };
        }

        private static void AddChartItem(
            List<(string Name, int Count, string Color)> items,
            string name,
            int? count,
            string color)
        {
            // The pattern rejects null, zero and negative counts, so empty categories add no slice
            // to the chart.
            if (count is > 0)
            {
                items.Add((name, count.Value, color));
            }
        }
    }
}
