using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Dto.Users;
using TransportRuleEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server transport rule edit page (part 061): a rule opens with the conditions it holds, and a
/// changed subject condition is saved with the rest of the rule, its attachment-property exception kept.</summary>
public class ExchangeServerTransportRuleEditTests
{
	[Fact]
	public async Task AChangedConditionIsSaved_WithTheExceptionsTheRuleHeld()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var (rules, fake) = ControllerFake.Create<ITransportRulesController>((name, _) => name switch
		{
			nameof(ITransportRulesController.GetTransportRule) => Task.FromResult(new TransportRuleUi
			{
				Identity = "r1", Name = "Invoices", ApplyIfSubjectContainsWords = "invoice", ActionDeleteMessage = true,
				ExceptIfAttachmentPropertyContainsWords = [new TransportRulePropertyParameter { Name = "Department", Value = "Finance" }]
			}),
			nameof(ITransportRulesController.GetMessageClassifications) => Task.FromResult(Array.Empty<MailboxrRuleMessageClassificationUi>()),
			nameof(ITransportRulesController.GetRmsTemplates) => Task.FromResult(Array.Empty<ExchangeRmsTemplateUi>()),
			nameof(ITransportRulesController.UpdateRule) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2&id=r1");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<TransportRuleEdit>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("Finance", cut.Markup));

		cut.Find("textarea[value='invoice']").Change("invoice\nbill");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITransportRulesController.UpdateRule)));
		var (orgItemId, saved) = fake.Calls.Where(c => c.Name == nameof(ITransportRulesController.UpdateRule)).Select(c => ((int)c.Args[0]!, (TransportRuleUi)c.Args[1]!)).Single();
		Assert.Equal((4, "r1", "invoice\nbill", true), (orgItemId, saved.Identity, saved.ApplyIfSubjectContainsWords, saved.ActionDeleteMessage));
		var property = Assert.Single(saved.ExceptIfAttachmentPropertyContainsWords);
		Assert.Equal(("Department", "Finance"), (property.Name, property.Value));
	}

	[Fact]
	public async Task RecipientsTheRuleHeldAreSaved_WhenTheClassificationLookupFails()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		var ann = new ExchangeAccountUi { AccountName = "ann", PrimaryEmailAddress = "ann@contoso.test" };
		var (rules, fake) = ControllerFake.Create<ITransportRulesController>((name, _) => name switch
		{
			nameof(ITransportRulesController.GetTransportRule) => Task.FromResult(new TransportRuleUi
			{
				Identity = "r1", Name = "Invoices", ApplyIfSubjectContainsWords = "invoice", ActionDeleteMessage = true, ActionBlindCopyTo = [ann]
			}),
			nameof(ITransportRulesController.GetMessageClassifications) => Task.FromException<MailboxrRuleMessageClassificationUi[]>(new HttpRequestException("down")),
			nameof(ITransportRulesController.GetRmsTemplates) => Task.FromResult(Array.Empty<ExchangeRmsTemplateUi>()),
			nameof(ITransportRulesController.UpdateRule) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2&id=r1");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<TransportRuleEdit>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITransportRulesController.GetMessageClassifications)));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITransportRulesController.UpdateRule)));
		var saved = (TransportRuleUi)fake.Calls.Single(c => c.Name == nameof(ITransportRulesController.UpdateRule)).Args[1]!;
		Assert.Equal("ann", Assert.Single(saved.ActionBlindCopyTo).AccountName);
	}
}
