using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TransportRulesIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online transport rules (part 055): the import dialog preselects the global templates meant for
/// customers whose name is not already a rule of the organization (names compared without case), and imports those.</summary>
public class ExchangeOnlineTransportRulesTests
{
	[Fact]
	public async Task TheImport_PreselectsOnlyCustomerDefaultsNotYetPresent()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name switch
		{
			nameof(IMenuController.GetDefaults) => Task.FromResult(new MenuDefaults { UserId = 1, PackageId = 2, OrgId = 3 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var (rules, fake) = ControllerFake.Create<IExchangeOnlineTransportRuleController>((name, _) => name switch
		{
			nameof(IExchangeOnlineTransportRuleController.GetRules) => Task.FromResult(new List<ExchangeOnlineTransportRuleUi> { new() { Name = "Block EXE", Priority = 0 } }),
			nameof(IExchangeOnlineTransportRuleController.GetGlobalTransportRuleTemplatesForImport) => Task.FromResult(new List<GlobalExchangeOnlineTransportRuleTemplateForImportUi>
			{
				new() { TemplateId = 1, Name = "block exe", UseAsDefaultForCustomers = true },
				new() { TemplateId = 2, Name = "Disclaimer", UseAsDefaultForCustomers = true },
				new() { TemplateId = 3, Name = "Encrypt", UseAsDefaultForCustomers = false },
			}),
			nameof(IExchangeOnlineTransportRuleController.ImportGlobalTransportRules) => Task.FromResult(new List<ImportGlobalTransportRuleResultItemUi>
			{
				new() { TemplateId = 2, Name = "Disclaimer", Success = true, Priority = 1 },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rules);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/exchange-online/transport-rules/index?orgItemId=3&packageId=2");

		var cut = context.Render<TransportRulesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("Block EXE", cut.Markup));
		cut.WaitForAssertion(() => Assert.Contains("Encrypt", cut.Markup));
		await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button_ImportGlobal")).Click());
		await cut.InvokeAsync(() => cut.Find(".modal-footer button").Click());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineTransportRuleController.ImportGlobalTransportRules)));
		var import = fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineTransportRuleController.ImportGlobalTransportRules)).Args;
		Assert.Equal(3, (int)import[0]!);
		Assert.Equal([2], (int[])import[1]!);
	}
}
