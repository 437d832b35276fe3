using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Users;
using AddPage = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Add.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Adding an Exchange Online transport rule (part 055): the editor's three pickers offer no empty member, and a
/// condition, an action and an exception chosen there are sent with the rule for the organization of the query.</summary>
public class ExchangeOnlineTransportRuleAddTests
{
	[Fact]
	public async Task AConditionAnActionAndAnExceptionAreSentWithTheRule()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults())).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (rules, fake) = ControllerFake.Create<IExchangeOnlineTransportRuleController>((name, _) => name switch
		{
			nameof(IExchangeOnlineTransportRuleController.GetMinMaxPriority) => Task.FromResult(new ExchangeTransportRuleMinMaxPriorityUi()),
			nameof(IExchangeOnlineTransportRuleController.Create) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/exchange-online/transport-rules/add?orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<AddPage>(p => p.AddCascadingValue(actions));
		var pickers = cut.WaitForElements("select", TimeSpan.FromSeconds(5));
		Assert.Equal(3, pickers.Count);
		Assert.DoesNotContain(cut.FindAll("select option"), o => o.GetAttribute("value") is "Unset" or "None");

		cut.Find("input").Change("Tag outside mail");
		cut.FindAll("select")[0].Change("ApplyIfSubjectContainsWords");
		cut.FindAll("textarea").Last().Change("invoice");
		cut.FindAll("select")[1].Change("ActionPrependSubjectPrefix");
		cut.FindAll("textarea").Last().Change("[EXT]");
		cut.FindAll("select")[2].Change("ExceptIfSubjectContainsWords");
		cut.FindAll("textarea").Last().Change("internal");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineTransportRuleController.Create)));
		var create = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineTransportRuleController.Create));
		var rule = (ExchangeOnlineTransportRuleUi)create.Args[1]!;
		Assert.Equal(4, create.Args[0]);
		Assert.Equal(("Tag outside mail", "invoice", "[EXT]", "internal"),
			(rule.Name, rule.ApplyIfSubjectContainsWords, rule.ActionPrependSubjectPrefix, rule.ExceptIfSubjectContainsWords));
	}
}
