using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Exchange Server mailbox's rules tab (part 061): the rule choice offers the organization's rules less
/// the shared ones already attached to the mailbox, and adding attaches the chosen rule to the mailbox; disabling the
/// selected rules disables them and leaves them attached.</summary>
public class ExchangeServerMailboxRulesTabTests
{
	[Fact]
	public async Task TheChoiceLeavesOutAttachedSharedRules_AndAddingAttachesTheChosenOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMailboxRulesController>((name, _) => name switch
		{
			nameof(IMailboxRulesController.GetExchangeMailboxRules) => Task.FromResult<ExchangeMailboxRuleUi[]?>(
			[
				new() { MailboxRuleId = 4, MailboxRuleName = "Archive old" },
				new() { MailboxRuleId = 6, MailboxRuleName = "Junk filter" },
				new() { MailboxRuleId = 8, MailboxRuleName = "Forward" },
			]),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetMailboxAssociatedRules) => Task.FromResult(new[]
			{
				new ExchangeMailboxRuleInstanceUi { MailboxRuleId = 4, MailboxRuleName = "Archive old", Identity = "r-4", IsFromTemplate = true },
				new ExchangeMailboxRuleInstanceUi { MailboxRuleId = 8, MailboxRuleName = "Own forward", Identity = "r-own" },
			}),
			nameof(IExchangeServerMailboxController.GetMessageClassifications) => Task.FromResult(Array.Empty<MailboxrRuleMessageClassificationUi>()),
			nameof(IExchangeServerMailboxController.AssociateMailboxRules) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<EditMailbox<List<ExchangeMailboxRuleUi>>>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=3&packageId=2&accountId=12");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<MailboxRules>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Equal([6, 8], cut.FindComponent<Dropdown<int>>().Instance.Items.Select(i => i.Key)));

		cut.FindAll("button").First(b => b.TextContent.Contains("Button.AddRule")).Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.AssociateMailboxRules)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.AssociateMailboxRules)).Args;
		Assert.Equal(12, sent[0]);
		Assert.Equal([6], (int[])sent[1]!);
	}

	[Fact]
	public async Task DisablingTheSelectedRulesKeepsThemAttached()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMailboxRulesController>((name, _) => name == nameof(IMailboxRulesController.GetExchangeMailboxRules)
			? Task.FromResult<ExchangeMailboxRuleUi[]?>([])
			: throw new InvalidOperationException(name)).Controller);
		var (mailboxes, fake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.GetMailboxAssociatedRules) => Task.FromResult(new[]
			{
				new ExchangeMailboxRuleInstanceUi { MailboxRuleId = 8, MailboxRuleName = "Own forward", Identity = "r-own", Enabled = true },
			}),
			nameof(IExchangeServerMailboxController.GetMessageClassifications) => Task.FromResult(Array.Empty<MailboxrRuleMessageClassificationUi>()),
			nameof(IExchangeServerMailboxController.DisableRules) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<EditMailbox<List<ExchangeMailboxRuleUi>>>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=3&packageId=2&accountId=12");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<MailboxRules>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("Own forward", cut.Markup));
		await cut.InvokeAsync(() => cut.FindComponent<SimpleTable<ExchangeMailboxRuleInstanceUi>>().Instance.SelectWhere(r => r.Identity == "r-own"));
		cut.FindAll("button").First(b => b.TextContent.Contains("Button.Disable")).Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerMailboxController.DisableRules)));
		Assert.Equal(["r-own"], (string[])fake.Calls.Single(c => c.Name == nameof(IExchangeServerMailboxController.DisableRules)).Args[1]!);
	}
}
