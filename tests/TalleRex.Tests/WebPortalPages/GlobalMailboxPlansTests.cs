using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using PlansIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxPlans.Index;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Global mailbox plans (016): once confirmed, re-stamping a plan re-applies it to its own mailboxes, while
/// stamping the unassigned ones sends -1 as the source so that mailboxes with no plan get it.</summary>
public class GlobalMailboxPlansTests
{
	[Fact]
	public async Task RestampSendsThePlanAsSource_StampUnassignedSendsMinusOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (plans, fake) = ControllerFake.Create<IMailboxPlansController>((name, _) => name switch
		{
			nameof(IMailboxPlansController.GetExchangeMailboxPlans) => Task.FromResult<ExchangeMailboxPlanUi[]?>([new ExchangeMailboxPlanUi { MailboxPlanId = 12, MailboxPlan = "Standard" }]),
			nameof(IMailboxPlansController.RestampMailboxes) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(plans);

		var cut = context.Render<PlansIndex>();
		cut.WaitForAssertion(() => Assert.Contains("Standard", cut.Markup));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "RestampMailboxes").ClickAsync(new());
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "StampUnassigned").ClickAsync(new());

		var stamps = fake.Calls.Where(c => c.Name == nameof(IMailboxPlansController.RestampMailboxes)).Select(c => ((int)c.Args[0]!, (int)c.Args[1]!)).ToList();
		Assert.Equal([(12, 12), (-1, 12)], stamps);
	}
}
