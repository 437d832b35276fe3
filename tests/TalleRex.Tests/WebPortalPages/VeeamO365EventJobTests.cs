using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A Veeam Microsoft 365 backup event's job session (part 001): the session is the last part of the event's
/// '|'-separated id, and the job shown is the one that session names.</summary>
public class VeeamO365EventJobTests
{
	[Fact]
	public async Task TheSessionIsTheLastPartOfTheId_AndItsJobIsShown()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (veeam, fake) = ControllerFake.Create<IVeeamO365BackupsController>((name, _) => name switch
		{
			nameof(IVeeamO365BackupsController.GetSession) => Task.FromResult(new VeeamO365JobSessionUi { JobId = 44, Objects = [], Logs = [] }),
			nameof(IVeeamO365BackupsController.GetJob) => Task.FromResult(new VeeamO365JobUi { Name = "Mailboxes nightly" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(veeam);

		var cut = context.Render<O365EventJob>(p => p.Add(x => x.Id, "7|3|12"));

		cut.WaitForAssertion(() => Assert.Contains("Mailboxes nightly", cut.Markup));
		Assert.Equal([(nameof(IVeeamO365BackupsController.GetSession), 12), (nameof(IVeeamO365BackupsController.GetJob), 44)],
			fake.Calls.Select(c => (c.Name, (int)c.Args[0]!)));
	}
}
