using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The mailbox rule editor (053) on an Exchange Server mailbox's rules tab (061): a rule with no action is
/// refused with the editor's message, and once a condition and an action are added it is created on the mailbox.</summary>
public class MailboxRuleEditorTests
{
	[Fact]
	public async Task ARuleWithoutAnActionIsRefused_AndWithOneItIsCreated()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMailboxRulesController>((_, _) => Task.FromResult<ExchangeMailboxRuleUi[]?>([])).Controller);
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetMailboxAssociatedRules) => Task.FromResult(Array.Empty<ExchangeMailboxRuleInstanceUi>()),
			nameof(IExchangeServerMailboxController.GetMessageClassifications) => Task.FromResult(Array.Empty<MailboxrRuleMessageClassificationUi>()),
			nameof(IExchangeServerMailboxController.CreateRuleInstance) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<EditMailbox<List<ExchangeMailboxRuleUi>>>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=3&packageId=2&accountId=12");
		var actions = context.Render<BackgroundActions>().Instance;
		var cut = context.Render<MailboxRules>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.CreateRule")).Click());

		await cut.Find("input[type=text]").ChangeAsync(new() { Value = "From boss" });
		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Contains("SaveRuleActionNeeded", cut.Markup));
		cut.FindAll("a.dropdown-item").First(a => a.TextContent == "MarkAsRead").Click();
		cut.FindAll("a.dropdown-item").First(a => a.TextContent == "From").Click();
		await cut.FindAll("input[type=text]").Last().ChangeAsync(new() { Value = "boss@contoso.test" });
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.CreateRuleInstance)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.CreateRuleInstance)).Args;
		var rule = (ExchangeMailboxRuleUi)sent[1]!;
		Assert.Equal((12, "From boss", true, "boss@contoso.test"), ((int)sent[0]!, rule.MailboxRuleName, rule.MarkAsRead, rule.From));
	}
}
