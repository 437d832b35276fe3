/*
 * Loads cloud-folder resource data for OrgItemId and shows two totals above a combined pie-and-bar
 * chart. UpdateChart fetches the data from the injected controller. GetData reshapes it into
 * per-category pie slices and per-item bars, and ChartConfig wraps those in a configuration
 * object. Json.NET serializes that object, and the result goes to the MixChart captured during
 * rendering. OnInitializedAsync runs UpdateChart unless SkipInitialization is set, in which case
 * the parent must call the public UpdateChart itself. BuildRenderTree shows a Spinner until data
 * exists, but it always renders the MixChart.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.Dashboard.Components
{
	public class SpaceUsagesChart : ComponentBase
	{
		/// <summary>
		/// Assigned only by the reference capture in BuildRenderTree, so UpdateChart needs at least
		/// one render to have happened before it reaches _chart.
		/// </summary>
		private MixChart _chart = null!;
		/// <summary>
		/// Stays null until the first load; the render uses it to choose between the totals row and
		/// the spinner.
		/// </summary>
		private CloudFoldersResourcesDataChartUi _chartData = null!;
		[Inject] public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;
		[Parameter] public int OrgItemId { get; set; }
		/// <summary>
		/// When true, initialization skips the data request and the parent is expected to call
		/// UpdateChart.
		/// </summary>
		[Parameter] public bool SkipInitialization { get; set; }

		protected override async Task OnInitializedAsync()
		{
			await base.OnInitializedAsync();
			if (!SkipInitialization)
			{
				await UpdateChart();
			}
		}

		public async Task UpdateChart()
		{
			// Replaces the previous data, so a later render shows totals from this fetch.
			_chartData = await EnterpriseStorageFoldersController.GetResourcesData(OrgItemId);
			var tuple = GetData(_chartData);
			// If the controller returns null, the null-conditional reads pass a null dimension and
			// colours, and GetData yields (null, null).
			var resourcesConfig = JsonConvert.SerializeObject(ChartConfig(tuple, _chartData?.Dimension, _chartData?.BackgroundColor));
			await _chart.UpdateChart(otherConfig: resourcesConfig);
			await _chart.Render();
		}

		/// <summary>
		/// Builds an anonymous object that Json.NET turns into the chart configuration. A pie
		/// occupies the region from 0 to 0.45 of width and height, and a grouped bar chart occupies
		/// 0.5 to 1 of width over the same height. The dimension string is spliced into the label
		/// template and into two JavaScript formatters. JRaw makes the serializer emit those
		/// formatters verbatim rather than as quoted strings, so they reach the client as
		/// functions.
		/// </summary>
		private object ChartConfig((object resources, object foldersSpaces) data, string dimension, string[] colors)
		{
			return new
			{
				autoFit = false,
				plots = new object[]
				{
					new
					{
						// The pie's angleField "value" and colorField "area" must match the
						// property names GetData gives the resources array. The doubled braces in
						// the label template emit literal placeholders: with dimension "GB" the
						// template becomes "{name} ({value}GB)". The bar chart likewise reads
						// value, area and resource from the foldersSpaces entries.
						type = "pie",
						radius = 10,
						region = new { start = new { x = 0, y = 0 }, end = new { x = 0.45, y = 0.45 } },
						options = new
						{
							data = data.resources,
							angleField = "value",
							colorField = "area",
							innerRadius = 0.85,
							autoFit = false,
							legend = new { visible = false },
							label = new { type = "spider", visible = false, content = $"{{name}} ({{value}}{dimension})" },
							color = colors,
							interactions = new object[]
							{
								new { type = "association-tooltip", cfg = new { start = new[] { new { trigger = "element:mousemove", action = "association:showTooltip", arg = new { dim = "x", linkField = "area" } } } } },
								new { type = "association-highlight", cfg = new { start = new[] { new { trigger = "element:mousemove", action = "association:highlight", arg = new { linkField = "area" } } } } }
							}
						}
					},
					new
					{
						type = "bar",
						region = new { start = new { x = 0.5, y = 0 }, end = new { x = 1, y = 0.45 } },
						options = new
						{
							data = data.foldersSpaces,
							yField = "value",
							xField = "area",
							colorField = "resource",
							isGroup = true,
							meta = new { },
							xAxis = new { visible = false, grid = new { line = "null" } },
							yAxis = new { visible = true, grid = new { line = "null" }, line = "null", tickLine = "null" },
							tooltip = new
							{
								shared = true,
								showMarkers = false,
								showCrosshairs = false,
								position = "bottom",
								formatter = new JRaw("function (x) { return { name: x.resource, value: x.value + '" + dimension + "' }; }")
							},
							label = new { formatter = new JRaw("(x) => { if(x.value != 0) return x.value + '" + dimension + "'; }") },
							color = colors,
							barBackground = new { }
						}
					}
				}
			};
		}

		/// <summary>
		/// Returns two arrays. Resources holds one entry per ResourceCategory, with values summed
		/// as decimal. FoldersSpaces holds one entry per item, with negative values replaced by 0.
		/// For example, items (A, 5), (A, 3) and (B, 2) give pie slices A=8 and B=2, while the bars
		/// keep all three entries.
		/// </summary>
		private (object resources, object foldersSpaces) GetData(CloudFoldersResourcesDataChartUi data)
		{
			// A null response or a null Items list yields (null, null), which leaves the chart's
			// data options null.
			if (data?.Items is not null)
			{
				var rasurces = data.Items
					.GroupBy(item => item.ResourceCategory)
					.Select(grouping => new
					{
						Value = grouping.Sum(item => Convert.ToDecimal(item.Value)),
						Label = grouping.Key
					}).ToArray().Select(x => new { area = x.Label, value = x.Value }).ToArray();
				// Only the bar data clamps negatives; the pie sums keep the raw values.
				var foldersSpaces = data.Items.Select(x =>
						new { resource = x.ResourceCategory, value = x.Value < 0 ? 0 : x.Value, area = x.Resource }).ToArray();
				return (rasurces, foldersSpaces);
			}

			return (null, null);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Null data means no fetch has completed yet.
			if (_chartData is not null)
			{
				builder.OpenElement(0, "div");
				builder.AddAttribute(1, "class", "row");
				builder.OpenElement(2, "div");
				builder.AddAttribute(3, "class", "col");
				builder.OpenComponent<TotalWidget<decimal?>>(4);
				// The sum skips null values, and a null Items list yields null through the
				// null-conditional, which is why this widget uses decimal?.
				builder.AddComponentParameter(5, "Value", _chartData.Items?.Sum(x => x.Value));
				builder.AddComponentParameter(6, "Title", LocalizationHelper.Localize<SpaceUsagesChart>(this, "TotalSpaceAllocated", null));
				builder.AddComponentParameter(7, "Dimension", _chartData.Dimension);
				builder.AddComponentParameter(8, "Background", BackgroundStyle.Light);
				builder.CloseComponent();
				builder.CloseElement();
				builder.AddMarkupContent(9, "\r\n        ");
				builder.OpenElement(10, "div");
				builder.AddAttribute(11, "class", "col");
				builder.OpenComponent<TotalWidget<decimal>>(12);
				// UsedSpaceGb is read directly, so this widget uses a non-nullable decimal.
				builder.AddComponentParameter(13, "Value", _chartData.UsedSpaceGb);
				builder.AddComponentParameter(14, "Title", LocalizationHelper.Localize<SpaceUsagesChart>(this, "TotalUsedSpace", null));
				builder.AddComponentParameter(15, "Dimension", _chartData.Dimension);
				builder.AddComponentParameter(16, "Background", BackgroundStyle.Dark);
				builder.CloseComponent();
				builder.CloseElement();
				builder.CloseElement();
			}
			else
			{
				// Shown in place of both totals until _chartData is set.
				builder.OpenComponent<Spinner>(17);
				builder.CloseComponent();
			}

			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "row mt-2");
			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "col");
			// Rendered in both branches so the reference capture runs even while data is still
			// loading.
			builder.OpenComponent<MixChart>(22);
			builder.AddComponentReferenceCapture(23, value => _chart = (MixChart)value);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}
	}
}
