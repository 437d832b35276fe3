using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 backup history of one day (part 044): the "date|result" id of the address picks the day
/// and the result that the page asks for, and stepping to the previous day keeps the result, replacing the history entry.</summary>
public class M365BackupHistoryDayTests
{
	[Fact]
	public async Task TheIdPicksTheDayAndResult_AndThePreviousDayKeepsTheResult()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults { UserId = 1, PackageId = 2, OrgId = 4 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (backup, fake) = ControllerFake.Create<IMicrosoft365BackupController>((name, _) => name switch
		{
			nameof(IMicrosoft365BackupController.GetM365BackupHistoryObjects) => Task.FromResult<M365BackupHistoryRowUi[]?>([]),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(backup);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/microsoft-365/backup/history-day?id=2024-03-05|2");

		var cut = context.Render<HistoryDay>();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoft365BackupController.GetM365BackupHistoryObjects)));
		var query = fake.Calls.Single(c => c.Name == nameof(IMicrosoft365BackupController.GetM365BackupHistoryObjects));
		Assert.Equal(4, (int)query.Args[0]!);
		Assert.Equal(new DateTime(2024, 3, 5), (DateTime)query.Args[1]!);
		Assert.Equal(BackupReportEventResultTypeUi.Error, (BackupReportEventResultTypeUi)query.Args[2]!);

		cut.Find(".mbd-date button").Click();

		Assert.Contains("id=2024-03-04%7C2", navigation.Uri.Replace("|", "%7C"));
		Assert.True(navigation.History.First().Options.ReplaceHistoryEntry);
	}
}
