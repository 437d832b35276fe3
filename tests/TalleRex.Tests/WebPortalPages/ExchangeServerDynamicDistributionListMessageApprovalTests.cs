using Bunit;
using Bunit.TestDoubles;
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

/// <summary>Exchange Server dynamic distribution list message approval (part 061): moderators and the senders who
/// bypass moderation are offered only while moderation is on, and the save sends both lists as edited (a list the
/// server gave as none goes back empty).</summary>
public class ExchangeServerDynamicDistributionListMessageApprovalTests
{
	[Fact]
	public async Task TheEditedModeratorAndSenderListsAreSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<AccountsList>();
		var (controller, fake) = ControllerFake.Create<IExchangeServerDynamicDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeServerDynamicDistributionListsController.GetMessageApproval) => Task.FromResult(new MessageApprovalUi
			{
				ModerationEnabled = true, ModeratedBy = [new ExchangeAccountUi { AccountName = "ann" }], BypassModerationFromSendersOrMembers = null!,
			}),
			nameof(IExchangeServerDynamicDistributionListsController.UpdateMessageApproval) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/exchange-server/dynamic-distribution-list/approval?orgItemId=4&packageId=2&id=sales");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<MessageApproval>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponents<Stub<AccountsList>>().Count));
		Assert.Equal(new object?[] { 4, "sales" }, fake.Calls[0].Args);
		var lists = cut.FindComponents<Stub<AccountsList>>();
		Assert.Equal(["ann"], lists[0].Instance.Parameters.Get(x => x.Accounts).Select(a => a.AccountName));
		Assert.Empty(lists[1].Instance.Parameters.Get(x => x.Accounts));
		await cut.InvokeAsync(() => lists[1].Instance.Parameters.Get(x => x.AccountsChanged).InvokeAsync([new ExchangeAccountUi { AccountName = "bob" }]));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateMessageApproval)));
		var saved = (MessageApprovalUi)fake.Calls.Single(c => c.Name == nameof(IExchangeServerDynamicDistributionListsController.UpdateMessageApproval)).Args[1]!;
		Assert.Equal(["ann"], saved.ModeratedBy.Select(a => a.AccountName));
		Assert.Equal(["bob"], saved.BypassModerationFromSendersOrMembers.Select(a => a.AccountName));

		cut.Find("form input[type=checkbox]").Change(false);
		Assert.Empty(cut.FindComponents<Stub<AccountsList>>());
	}
}
