using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>ScheduleInterval: an interval in seconds shown as a count of the largest unit that divides it.</summary>
public class ScheduleIntervalTests
{
	private static BunitContext NewContext()
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		return context;
	}

	[Fact]
	public async Task Seconds_ShowAsCountOfTheLargestWholeUnit()
	{
		await using var context = NewContext();
		var cut = context.Render<ScheduleInterval>(p => p.Add(x => x.Interval, 7200));

		Assert.Equal(2, cut.FindComponent<NumberInput<int?>>().Instance.Value);
		Assert.Equal(IntervalUnits.Hours, cut.FindComponent<EnumDropdownSelector<IntervalUnits>>().Instance.Value);
	}

	[Fact]
	public async Task ChangingTheUnit_KeepsTheCountAndReportsSeconds()
	{
		await using var context = NewContext();
		var reported = -1;
		var cut = context.Render<ScheduleInterval>(p => p
			.Add(x => x.Interval, 7200)
			.Add(x => x.IntervalChanged, v => reported = v));

		var units = cut.FindComponent<EnumDropdownSelector<IntervalUnits>>();
		await cut.InvokeAsync(() => units.Instance.ValueChanged.InvokeAsync(IntervalUnits.Minutes));

		Assert.Equal(120, reported);
	}
}
