using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The update dashboard's time editor (016): it starts from the given time, keeps an hour within 0-23 and a
/// minute within 0-59, hands on today's date at that time (seconds dropped) and tells nothing when the value does not
/// change.</summary>
public class UpdateDashboardDateTimeEditorTests
{
	[Fact]
	public async Task ClampsHoursAndMinutes_AndReportsOnlyChanges()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var reported = new List<DateTime>();

		var cut = context.Render<DateTimeEditor>(p => p.Add(x => x.Value, new DateTime(2020, 3, 4, 8, 30, 15))
			.Add(x => x.ValueChanged, (DateTime v) => reported.Add(v)));
		var inputs = cut.FindComponents<NumberInput<int>>();
		Assert.Equal([8, 30], inputs.Select(i => i.Instance.Value));

		var today = DateTime.Now.Date;
		await cut.InvokeAsync(() => inputs[0].Instance.ValueChanged.InvokeAsync(25));
		Assert.Equal([today.AddHours(23).AddMinutes(30)], reported);
		await cut.InvokeAsync(() => inputs[0].Instance.ValueChanged.InvokeAsync(23));
		Assert.Single(reported);
		await cut.InvokeAsync(() => inputs[1].Instance.ValueChanged.InvokeAsync(-5));

		Assert.Equal([today.AddHours(23).AddMinutes(30), today.AddHours(23)], reported);
		Assert.Equal([23, 0], cut.FindComponents<NumberInput<int>>().Select(i => i.Instance.Value));
	}
}
