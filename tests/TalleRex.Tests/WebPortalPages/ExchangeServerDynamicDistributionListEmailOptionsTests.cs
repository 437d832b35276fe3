using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server dynamic distribution list e-mail addresses (part 061): deleting a selection that holds
/// the primary address removes only the other addresses (with only the primary selected, delete is disabled), and
/// the addresses left are saved.</summary>
public class ExchangeServerDynamicDistributionListEmailOptionsTests
{
	[Fact]
	public async Task DeletingKeepsThePrimaryAddressAndSavesTheRest()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<DomainSelector>();
		var (controller, fake) = ControllerFake.Create<IExchangeServerDynamicDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeServerDynamicDistributionListsController.GetEmailOptions) => Task.FromResult(new EmailOptionsUi
			{
				EmailAddresses =
				[
					new() { EmailAddress = "sales@contoso.test", IsPrimary = true },
					new() { EmailAddress = "old@contoso.test" },
					new() { EmailAddress = "info@contoso.test" },
				]
			}),
			nameof(IExchangeServerDynamicDistributionListsController.UpdateEmailOptions) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/exchange-server/dynamic-distribution-list/email?orgItemId=4&packageId=2&id=sales");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<EmailOptions>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Contains("old@contoso.test", cut.Markup));
		AngleSharp.Dom.IElement Row(string address) => cut.FindAll("tr").First(r => r.TextContent.Contains(address));
		AngleSharp.Dom.IElement DeleteButton() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.DeleteSelected"));
		await Row("sales@contoso.test").QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		Assert.True(DeleteButton().HasAttribute("disabled"));
		await Row("old@contoso.test").QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.InvokeAsync(() => DeleteButton().Click());
		cut.WaitForAssertion(() => Assert.DoesNotContain("old@contoso.test", cut.Markup));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateEmailOptions)));
		var saved = fake.Calls.Single(c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateEmailOptions)).Args;
		Assert.Equal(4, (int)saved[0]!);
		Assert.Equal(["sales@contoso.test", "info@contoso.test"], ((EmailOptionsUi)saved[1]!).EmailAddresses.Select(a => a.EmailAddress));
		Assert.True(((EmailOptionsUi)saved[1]!).EmailAddresses[0].IsPrimary);
	}
}
