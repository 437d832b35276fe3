using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;
using TransportRulesIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server transport rules (part 061): creating is off while the organization's rules fill their
/// quota, and a confirmed delete asks for the statistics again, so the freed place turns creating back on.</summary>
public class ExchangeServerTransportRulesIndexTests
{
	[Fact]
	public async Task AFullQuotaTurnsCreateOff_UntilADeleteFreesAPlace()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.ComponentFactories.AddStub<QuotaViewer>();
		var created = 10;
		var (mailboxes, statistics) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) =>
			name == nameof(IExchangeServerMailboxController.GetExchangeServerStatisticsByOrganization)
				? Task.FromResult(new OrganizationStatisticsUi { AllocatedTransportRules = 10, CreatedTransportRules = created })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(mailboxes);
		var (rules, fake) = ControllerFake.Create<ITransportRulesController>((name, _) => name switch
		{
			nameof(ITransportRulesController.GetTransportRules) => Task.FromResult(new[] { new TransportRuleRow { Id = Guid.NewGuid(), Identity = "Block zip", Name = "Block zip" } }),
			nameof(ITransportRulesController.DeleteRule) => FreeAPlace(),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		Task FreeAPlace()
		{
			created = 9;
			return Task.CompletedTask;
		}
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<TransportRulesIndex>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("Block zip", cut.Markup));
		Assert.True(cut.Find("button:has(span.fa-plus)").HasAttribute("disabled"));

		cut.Find("a:has(i.fa-trash-alt)").Click();

		cut.WaitForAssertion(() => Assert.False(cut.Find("button:has(span.fa-plus)").HasAttribute("disabled")));
		Assert.Equal(4, Assert.Single(fake.Calls, c => c.Name == nameof(ITransportRulesController.DeleteRule)).Args[0]);
		Assert.Equal(2, statistics.Calls.Count);
	}

	[Fact]
	public async Task AFailedStatisticsLoad_ListsTheRulesWithCreateOff()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.ComponentFactories.AddStub<QuotaViewer>();
		context.Services.AddSingleton(ControllerFake.Create<IExchangeServerMailboxController>((name, _) =>
			name == nameof(IExchangeServerMailboxController.GetExchangeServerStatisticsByOrganization)
				? Task.FromException<OrganizationStatisticsUi>(new HttpRequestException("Server down"))
				: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<ITransportRulesController>((name, _) =>
			name == nameof(ITransportRulesController.GetTransportRules)
				? Task.FromResult(new[] { new TransportRuleRow { Id = Guid.NewGuid(), Identity = "Block zip", Name = "Block zip" } })
				: throw new InvalidOperationException(name)).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<TransportRulesIndex>(p => p.AddCascadingValue(actions));

		cut.WaitForAssertion(() => Assert.Contains("Block zip", cut.Markup));
		Assert.True(cut.Find("button:has(span.fa-plus)").HasAttribute("disabled"));
	}
}
