using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server dynamic distribution list tabs (part 061): delivery management saves "only senders
/// inside the organization" as sender authentication required, with the accepted senders kept and a list that never
/// loaded sent as empty.</summary>
public class ExchangeServerDynamicDistributionListEditTests
{
	[Fact]
	public async Task InsideSendersAreSavedAsSenderAuthenticationRequired()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AccountsList>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var accepted = new ExchangeAccountUi { AccountId = 12, AccountName = "ann" };
		var (controller, fake) = ControllerFake.Create<IExchangeServerDynamicDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeServerDynamicDistributionListsController.GetDeliveryManagement) =>
				Task.FromResult(new DeliveryManagementUi { RequireSenderAuthenticationEnabled = false, AcceptAccounts = [accepted] }),
			nameof(IExchangeServerDynamicDistributionListsController.UpdateDeliveryManagement) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/exchange-server/dynamic-distribution-list/delivery?orgItemId=4&packageId=2&id=sales");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<DeliveryManagement>(p => p.AddCascadingValue(actions));
		Assert.Equal(new object?[] { 4, "sales" }, fake.Calls[0].Args);
		Assert.True(cut.Find("input[type=radio][value=All]").HasAttribute("checked"));
		cut.Find("input[type=radio][value=Inside]").Change(true);
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateDeliveryManagement)));
		var saved = (DeliveryManagementUi)fake.Calls.Single(c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateDeliveryManagement)).Args[1]!;
		Assert.True(saved.RequireSenderAuthenticationEnabled);
		Assert.Equal([accepted], saved.AcceptAccounts);
		Assert.Empty(saved.RejectAccounts);
	}
}
