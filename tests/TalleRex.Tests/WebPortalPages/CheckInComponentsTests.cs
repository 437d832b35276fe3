using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Check-in week grid (part 028): a user's day total links to that user's check-in of the day and a long
/// portal day is coloured; a day of approved leave without hours shows the leave mark and, with no user, no link.</summary>
public class CheckInComponentsTests
{
	[Fact]
	public async Task TotalCellLinksToTheUsersDayAndMarksLongDaysAndLeave()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var day = new DateTimeOffset(2026, 3, 2, 0, 0, 0, TimeSpan.Zero);

		var worked = context.Render<TotalCell>(p => p.Add(x => x.Day, day).Add(x => x.Total, TimeSpan.FromHours(10.5))
			.Add(x => x.AccountId, 7).Add(x => x.IsPortalColumn, true));
		var leave = context.Render<TotalCell>(p => p.Add(x => x.Day, day).Add(x => x.Total, TimeSpan.Zero)
			.Add(x => x.HasApprovedPto, true).Add(x => x.PtoTitle, "On leave"));

		var link = worked.Find("a").GetAttribute("href")!;
		Assert.Contains("checkin/edit", link, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("user=7", link);
		Assert.Contains("date=" + day.ToString("yyyy-MM-dd"), link);
		Assert.Contains("portal-hours-yellow", worked.Find(".checkin-hours").ClassName);
		Assert.Null(leave.Find("a.checkin-hours").GetAttribute("href"));
		Assert.Equal("On leave", leave.Find(".pto-indicator").GetAttribute("title"));
	}
}
