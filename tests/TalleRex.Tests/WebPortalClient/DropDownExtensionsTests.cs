using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.CheckIn;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>DropDownExtensions (053), for the check-in pages: the lunch choices (a "no lunch" entry first, slots taken
/// shown but not choosable, and a reserved lunch outside the listed slots kept, but not choosable anew), and the page
/// an edit dialog goes back to.</summary>
public class DropDownExtensionsTests
{
	[Fact]
	public void LunchChoices_KeepAReservedLunchOutsideTheSlots()
	{
		var day = new DateTimeOffset(2026, 3, 2, 0, 0, 0, TimeSpan.Zero);
		var free = new LunchReserveUi { Title = "12:00", StartDate = day.AddHours(12), EndDate = day.AddHours(12.5), IsAvailable = true };
		var taken = new LunchReserveUi { Title = "12:30", StartDate = day.AddHours(12.5), EndDate = day.AddHours(13), IsAvailable = false };
		var reserved = new LunchReserveUi { Title = "11:00", StartDate = day.AddHours(11), EndDate = day.AddHours(11.5) };

		var items = new List<LunchReserveUi> { free, taken }.ToDropDownItems(reserved);
		var withinSlots = new List<LunchReserveUi> { free, taken }.ToDropDownItems(free);
		var noSlots = new List<LunchReserveUi>().ToDropDownItems(reserved);

		Assert.Equal([null, reserved, free, taken], items.Select(i => i.Key));
		Assert.Equal([false, true, false, true], items.Select(i => i.Disabled));
		Assert.Equal([null, free, taken], withinSlots.Select(i => i.Key));
		Assert.Equal([null, reserved], noSlots.Select(i => i.Key));
	}

	[Fact]
	public void BackUrl_ReturnsToTheEditPageOnlyWhenItCameFromThere()
	{
		var date = new DateTime(2026, 3, 2);

		Assert.Equal("checkin/edit?user=5&date=2026-03-02", "edit".GetBackUrl(5, date));
		Assert.Equal("checkin/current", "Users".GetBackUrl(5, date));
		Assert.Equal("checkin/current", ((string?)null).GetBackUrl(5, date));
	}
}
