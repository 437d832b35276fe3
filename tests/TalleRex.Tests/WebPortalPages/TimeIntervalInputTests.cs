using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The DNS record TTL input (part 052): shows seconds in the largest unit that divides them and hands
/// back the number times the unit when either is changed.</summary>
public class TimeIntervalInputTests
{
	[Fact]
	public async Task ShowsTheLargestWholeUnit_AndHandsBackNumberTimesUnit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var sent = new List<ulong>();
		var cut = context.Render<TimeIntervalInput>(p => p.Add(x => x.Seconds, 7200UL).Add(x => x.SecondsChanged, s => sent.Add(s)));

		var number = cut.FindComponent<NumberInput<ulong>>();
		var unit = cut.FindComponent<DropdownSelector<TimeUnit>>();
		Assert.Equal(2UL, number.Instance.Value);
		Assert.Equal(TimeUnit.Hours, unit.Instance.SelectedValue);
		Assert.Empty(sent);

		await cut.InvokeAsync(() => number.Instance.ValueChanged.InvokeAsync(3UL));
		await cut.InvokeAsync(() => unit.Instance.SelectedValueChanged.InvokeAsync(TimeUnit.Minutes));
		Assert.Equal([10800UL, 180UL], sent);
	}
}
