using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.StorageUsage;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Mailbox storage breakdown (part 061): asks for the organization's statistics, lists each mailbox with a
/// blank cell for a date that was never set, and keeps the spinner when the load fails.</summary>
public class StorageUsageBreakdownTests
{
	[Fact]
	public async Task ListsTheMailboxes_WithBlankUnsetDates_AndKeepsTheSpinnerOnAFailedLoad()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var logon = new DateTime(2026, 3, 4, 5, 6, 7);
		StorageUsageBreakdown? answer = new()
		{
			Statistics = [new ExchangeItemStatisticsUi { ItemName = "anna", TotalItems = 12, LastLogon = logon }],
			TotalMailboxes = 1,
		};
		var (controller, fake) = ControllerFake.Create<IMailboxesController>((name, _) =>
			name == nameof(IMailboxesController.GetMailboxesStatistics) && answer != null ? Task.FromResult(answer) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo(navigation.GetUriWithQueryParameter("orgItemId", 9));
		var cut = context.Render<Breakdown>();
		cut.WaitForAssertion(() => Assert.Contains("anna", cut.Markup));
		Assert.Equal(9, fake.Calls[0].Args[0]);
		var cells = cut.FindAll("tbody tr td").Select(c => c.TextContent.Trim()).ToList();
		Assert.Contains(logon.ToString(CultureInfo.CurrentCulture), cells);
		Assert.Equal("", cells[cells.IndexOf(logon.ToString(CultureInfo.CurrentCulture)) + 1]);

		answer = null;
		var failed = context.Render<Breakdown>();
		Assert.Single(failed.FindComponents<Spinner>());
	}
}
