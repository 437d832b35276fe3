/*
 * Shows a stacked column chart of daily Azure costs for one billing period inside a Panel.
 * Rendering only places an empty ColumnChart and captures a reference to it. A caller must later
 * invoke BindChartData to fill it. That method picks a controller call based on ChartType:
 * per-resource-category data filtered by organization, resource groups and subscriptions, or
 * per-organization data keyed only by date. GetData flattens the response into one point per day
 * and stack, and the data goes to the chart together with a fixed column config and extra tooltip
 * options. Failures other than ObjectDisposedException are shown to the user as a toast.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts
{
    public class PerDaysChart : ComponentBase
    {
        #region Parameters

        /// <summary>Gets or sets the organization identifier.</summary>
        [Parameter]
        public int OrgItemId { get; set; }

        /// <summary>Gets or sets the selected resource groups.</summary>
        [Parameter]
        public string[] SelectedResourceGroups { get; set; }

        /// <summary>
        /// Joined with ";" into one string argument when per-resource data is requested; a null
        /// array becomes an empty string.
        /// </summary>
        [Parameter]
        public string[] SelectedSubscriptions { get; set; }

        /// <summary>Gets or sets the chart type for displaying data.</summary>
        [Parameter]
        public PerDaysChartType ChartType { get; set; }

        /// <summary>Gets or sets whether this is an admin report.</summary>
        [Parameter]
        public bool IsAdminReport { get; set; }

        /// <summary>Gets or sets whether to show the title of the report.</summary>
        [Parameter]
        public bool ShowTitle { get; set; } = true;

        #endregion

        #region Injects

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IStringLocalizer<PerDaysChart> Loc { get; set; }

        [Inject]
        private IAzureDashboardController AzureDashboardController { get; set; }

        #endregion

        /// <summary>
        /// Only the year, month and day of workDate are sent to the controller. The method must run
        /// after the first render, because the chart reference does not exist before then.
        /// </summary>
        public async Task BindChartData(DateTime workDate)
        {
            try
            {
                // _chart is set by reference capture during rendering; a call made before that
                // returns without fetching anything.
                if (_chart is not null)
                {
                    // Only PerResourcesCategory sends the organization, admin flag and filters;
                    // any other ChartType requests per-organization data using the date parts
                    // alone.
                    PerDayStackDataUi stackData = ChartType == PerDaysChartType.PerResourcesCategory ?
                        await AzureDashboardController.GetAzurePerDayPerResourceData(
                            OrgItemId,
                            workDate.Year,
                            workDate.Month,
                            workDate.Day,
                            IsAdminReport,
                            SelectedResourceGroups ?? [],
                            string.Join(";", SelectedSubscriptions ?? [])) :
                        await AzureDashboardController.GetAzurePerDayPerOrganizationData(
                            workDate.Year,
                            workDate.Month,
                            workDate.Day);

                    object[] data = GetData(stackData);
                    ColumnConfig config = GetConfig();
                    object otherConfig = GetOtherConfig();

                    // The chart is updated with the new config and data first, then redrawn.
                    await _chart.UpdateChart(config, otherConfig, data: data);
                    await _chart.Render();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                // Any exception other than ObjectDisposedException is reported as a toast through
                // JS interop; ObjectDisposedException is caught and ignored without a message.
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Filled by AddComponentReferenceCapture in BuildRenderTree and null until the first
        /// render.
        /// </summary>
        private ColumnChart _chart;

        #region Protected methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "per-days");
            builder.OpenComponent<Panel>(2);
            // GetTitle returns an empty string when ShowTitle is false, so the Panel still renders
            // but gets no title text.
            builder.AddComponentParameter(3, "Title", GetTitle());
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<ColumnChart>(5);
                childBuilder.AddComponentReferenceCapture(6, chart => _chart = (ColumnChart)chart);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion

        #region Private methods

        /// <summary>Builds chart data from stack data for the specified billing period.</summary>
        /// <param name="stackData">The stack data containing Azure billing information.</param>
        /// <returns>An array of chart data objects for rendering on the chart.</returns>
        private object[] GetData(PerDayStackDataUi stackData)
        {
            // Holds one anonymous point per displayed day and dataset, in date order and then
            // dataset order.
            List<object> result = [];

            DateTime periodStart = stackData.BillingPeriodStartDate;
            DateTime today = DateTime.Today;

            // The period runs one month from its start: a start of 15 March gives an end of 14
            // April, and a start of 1 March gives 31 March.
            DateTime endDate = periodStart.AddMonths(1).AddDays(-1);

            List<StackDataUi> dataSets = stackData.DataSets ?? [];

            for (DateTime date = periodStart; date <= endDate; date = date.AddDays(1))
            {
                // Days after today are skipped, so a current period is drawn only up to today.
                if (date > today)
                {
                    continue;
                }

                // Taken from the day of the month, not the offset from the period start. For
                // example, 5 March reads Data[4] whatever day the period started on.
                int dataIndex = date.Day - 1; // Index in the dataset's data list

                foreach (StackDataUi dataset in dataSets)
                {
                    // A dataset with null Data, or with fewer values than the index, contributes 0
                    // for that day instead of throwing.
                    double cost = dataset.Data != null && dataIndex < dataset.Data.Count
                        ? dataset.Data[dataIndex]
                        : 0.0;

                    // The property names date, value and resource must match XField, YField and
                    // SeriesField in GetConfig, or the chart finds no values.
                    result.Add(new
                    {
                        date = date.ToShortMonthDayString(),
                        value = cost,
                        resource = dataset.StackName
                    });
                }
            }

            return result.ToArray();
        }

        /// <summary>Gets the configuration for the Azure cost chart per resources.</summary>
        private static ColumnConfig GetConfig()
        {
            // IsStack stacks the series of each date into one column, and the built-in legend is
            // hidden. Series take colors from the fixed list of fifteen below.
            ColumnConfig result = new()
            {
                XField = "date",
                YField = "value",
                SeriesField = "resource",
                Padding = "auto",
                Legend = new Legend
                {
                    Visible = false,
                    Position = "bottom"
                },
                YAxis = new ValueAxis
                {
                    Grid = new BaseAxisGrid
                    {
                        Line = new BaseAxisGridLine
                        {
                            Style = new LineStyle
                            {
                                Stroke = "#FFF",
                                LineWidth = 1
                            }
                        }
                    }
                },
                Color = new[]
                {
                    "rgb(99, 149, 249)",    // #6395F9
                    "rgb(98, 218, 171)",    // #62DAAB
                    "rgb(101, 119, 152)",   // #657798
                    "rgb(246, 192, 34)",    // #F6C022
                    "rgb(118, 102, 249)",   // #7666F9
                    "rgb(116, 203, 237)",   // #74CBED
                    "rgb(153, 103, 189)",   // #9967BD
                    "rgb(255, 157, 78)",    // #FF9D4E
                    "rgb(41, 153, 152)",    // #299998
                    "rgb(255, 158, 198)",   // #FF9EC6
                    "rgb(208, 223, 253)",   // #D0DFFD
                    "rgb(208, 244, 229)",   // #D0F4E5
                    "rgb(208, 214, 224)",   // #D0D6E0
                    "rgb(252, 236, 189)",   // #FCECBD
                    "rgb(213, 208, 253)"    // #D5D0FD
                },
                IsStack = true,
                Tooltip = new Tooltip
                {
                    Shared = true,
                    ShowCrosshairs = true,
                    Follow = true
                }
            };
            return result;
        }

        /// <summary>Gets the other chart configuration for Azure per days charts.</summary>
        private object GetOtherConfig() =>
            new
            {
                renderOnSetOption = true,
                tooltip = new
                {
                    enterable = true,
                    shared = true,
                    domStyles = new Dictionary<string, object>
                    {
                        ["g2-tooltip"] = new Dictionary<string, object>
                        {
                            ["maxHeight"] = "300px",
                            ["overflow"] = "auto",
                            ["overflowY"] = "auto",
                            ["overflowX"] = "hidden",
                            ["pointerEvents"] = "auto",
                            ["zIndex"] = "9999",
                            ["scrollbarWidth"] = "thin",
                            ["scrollbarColor"] = "#888 #f1f1f1"
                        }
                    }
                }
            };

        /// <summary>Gets the title for the chart display.</summary>
        private string GetTitle()
        {
            // With ShowTitle false an empty title is returned and no localized string is looked
            // up.
            if (!ShowTitle)
            {
                return string.Empty;
            }

            // Uses the localization keys PerResourcesCategoryTitle and PerOrganizationTitle, so
            // the resource files must define both.
            return ChartType == PerDaysChartType.PerResourcesCategory
                ? Loc["PerResourcesCategoryTitle"]
                : Loc["PerOrganizationTitle"];
        }

        #endregion
    }
}
