/*
 * Shows one CPU-usage chart per CPU for a device over a period chosen from a drop-down. On init,
 * and whenever the drop-down changes, TelemetryPeriodChanged loads the samples and turns them into
 * one series per CPU name. The samples come from PreloadedData for the two-day period, or else
 * from the devices controller. The render method reads _series and _isLoading to choose between
 * the charts, a spinner, or a localized no-info message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class CpuTelemetry : ComponentBase
{
	[Inject]
	public IDevicesController   DevicesController { get; set; } = null!;

	[Inject]
	public IJSRuntime Js { get; set; } = null!;

	[Parameter]
	public int?                          DeviceId      { get; set; }
	[Parameter]
	public TelemetryInfoUi[]? PreloadedData { get; set; }

	private List<CpuSeries>?  _series;
	private bool              _isLoading;
	private TelemetryPeriod?  _selectedTelemetry;

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		await TelemetryPeriodChanged(TelemetryPeriod.Last2Days);
	}

	private async Task TelemetryPeriodChanged(TelemetryPeriod? period)
	{
		// The reset comes before loading so a skipped or failed load leaves no stale charts. With
		// a null DeviceId, the early return still runs the finally block, so the no-info message
		// shows.
		_series = null; _selectedTelemetry = period; _isLoading = true;
		try
		{
			if (DeviceId == null) return;

			TelemetryInfoUi[] response;
			// Preloaded data is reused only for the two-day period, which is the default at init.
			// Every other period calls the controller.
			if (period == TelemetryPeriod.Last2Days && PreloadedData != null)
				response = PreloadedData;
			else
				response = await DevicesController.GetTelemetry(DeviceId.Value, period);

			// Samples that share a Date keep only the first one. They are then sorted by time so
			// each series' points line up with dates index by index.
			var ordered = response.GroupBy(o => o.Date).Select(x => x.First())
				.OrderBy(o => o.Date).ToArray();

			var dates = ordered.Select(x => x.Date.ToLocalTime())
				.ToArray();

			// CPU names come only from the first sample that has CPU data, sorted by name. A CPU
			// seen only in later samples gets no series.
			var cpuNames = ordered.FirstOrDefault(x => x.Cpu != null)
				?.Cpu?.Select(c=>c.Name).OrderBy(n=>n).ToArray() ?? Array.Empty<string>();

			// A sample missing a given CPU contributes 0, so every series stays as long as dates.
			// For example, cpu0 at 40 at 10:00 and absent at 10:05 gives Points [40, 0].
			_series = cpuNames.Select(name => new CpuSeries(name,
				ordered.Select(x=>(double)(x.Cpu?.FirstOrDefault(c=>c.Name==name)?.PercentUssage).GetValueOrDefault()).ToArray(),
				dates)).ToList();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
		finally
		{
			_isLoading = false;
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<TelemetryDropDown>(0);
		builder.AddComponentParameter(1, "SelectedTelemetryPeriodChanged",
			EventCallback.Factory.Create<TelemetryPeriod?>(this, TelemetryPeriodChanged));
		builder.AddComponentParameter(2, "SelectedTelemetryPeriod", _selectedTelemetry);
		builder.CloseComponent();

		// An empty CPU list renders neither charts nor the no-info message.
		if (_series != null && !_isLoading)
		{
			foreach (var series in _series)
			{
				builder.OpenComponent<TelemetryDetailChart>(3);
				builder.AddComponentParameter(4, "Title", series.Name);
				// The label shows the newest point, or 0.0% if the series has no points.
				builder.AddComponentParameter(5, "ValueLabel", $"{series.Points.LastOrDefault():F1}%");
				builder.AddComponentParameter(6, "Points", series.Points);
				builder.AddComponentParameter(7, "Dates", series.Dates);
				builder.AddComponentParameter(8, "Color", "#6F5EF9");
				// Spaces are stripped from the name for the gradient id, so "CPU 0" becomes
				// "cpu_CPU0".
				builder.AddComponentParameter(9, "GradId", "cpu_" + series.Name?.Replace(" ", ""));
				builder.AddComponentParameter(10, "Formatter", new Func<double, string>(v => $"{v:F1}%"));
				builder.AddComponentParameter(11, "YAlias", "percent");
				builder.CloseComponent();
			}
		}
		else if (_isLoading)
		{
			builder.OpenComponent<Spinner>(12);
			builder.CloseComponent();
		}
		else
		{
			builder.OpenElement(13, "p");
			builder.AddAttribute(14, "b-5pwv1n4hh6");
			builder.AddContent(15, LocalizationHelper.Localize(this, "NoInfo", null));
			builder.CloseElement();
		}
	}

	private record CpuSeries(string Name, double[] Points, DateTime[] Dates);
}
