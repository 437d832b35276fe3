using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online dynamic distribution list e-mail addresses (part 055): an address typed at the
/// organization's domain is added, made primary in place of the old one, and saved.</summary>
public class ExchangeOnlineDynamicDistributionListEmailOptionsTests
{
	[Fact]
	public async Task AnAddedAddressMadePrimaryIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IDomainSelectorController>((_, _) => Task.FromResult(new[] { new OrganizationDomainNameUi { DomainName = "contoso.com", IsDefault = true } })).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (controller, fake) = ControllerFake.Create<IExchangeOnlineDynamicDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeOnlineDynamicDistributionListsController.GetEmailOptions) => Task.FromResult(new ExchangeOnlineEmailOptionsUi
			{
				EmailAddresses = [new() { EmailAddress = "staff@contoso.com", IsPrimary = true }]
			}),
			nameof(IExchangeOnlineDynamicDistributionListsController.UpdateEmailOptions) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/exchange-online/dynamic-distribution-list/email?orgItemId=4&packageId=2&id=staff");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<EmailOptions>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("staff@contoso.com", cut.Markup));
		await cut.Find("input[type=text]").ChangeAsync(new() { Value = "team" });
		await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.AddEmailAddress")).Click());
		cut.WaitForAssertion(() => Assert.Contains("team@contoso.com", cut.Markup));
		await cut.FindAll("tr").First(r => r.TextContent.Contains("team@contoso.com")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.InvokeAsync(() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.SetPrimary")).Click());
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineDynamicDistributionListsController.UpdateEmailOptions)));
		var saved = (ExchangeOnlineEmailOptionsUi)fake.Calls.Single(c => c.Name == nameof(IExchangeOnlineDynamicDistributionListsController.UpdateEmailOptions)).Args[1]!;
		Assert.Equal([("staff@contoso.com", false), ("team@contoso.com", true)], saved.EmailAddresses.Select(a => (a.EmailAddress!, a.IsPrimary)));
	}
}
