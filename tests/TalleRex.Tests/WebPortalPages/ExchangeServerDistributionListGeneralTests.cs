using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Exchange;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server distribution list settings (part 061): the loaded managers and members are offered for
/// editing, and the save sends the managers chosen by account name and the members as last edited, for the list
/// named by accountId when the query has no id.</summary>
public class ExchangeServerDistributionListGeneralTests
{
	[Fact]
	public async Task TheSaveSendsTheChosenManagersByNameAndTheEditedMembers()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<UserSelector>();
		context.ComponentFactories.AddStub<AccountsList>();
		context.ComponentFactories.AddStub<LocationsSelector<int>>();
		context.ComponentFactories.AddStub<MailboxJournalingSelector>();
		var bob = new ExchangeAccountUi { AccountId = 21, AccountName = "bob" };
		var (lists, fake) = ControllerFake.Create<IExchangeServerDistributionListController>((name, _) => name switch
		{
			nameof(IExchangeServerDistributionListController.GetDistributionListEditGeneralSettings) => Task.FromResult(new DistributionListEditGeneralUi
			{
				DisplayName = "Sales",
				ManagerAccount = [new ExchangeAccountUi { AccountId = 20, AccountName = "ann", DisplayName = "Ann" }],
				MembersAccounts = [bob],
			}),
			nameof(IExchangeServerDistributionListController.UpdateDistributionListGeneralSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(lists);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/organizations/exchange-server/distribution-lists/settings?orgItemId=4&packageId=2&accountId=15");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<General>(p => p.AddCascadingValue(actions));
		cut.WaitForAssertion(() => cut.FindComponent<Stub<UserSelector>>());
		Assert.Equal(new object?[] { 15, 4, 2 }, fake.Calls[0].Args);
		var managers = cut.FindComponent<Stub<UserSelector>>().Instance.Parameters;
		Assert.Equal(["ann"], managers.Get(x => x.Users).Select(u => u.AccountName));
		var members = cut.FindComponent<Stub<AccountsList>>().Instance.Parameters;
		Assert.Equal([bob], members.Get(x => x.Accounts));
		var carl = new ExchangeAccountUi { AccountId = 22, AccountName = "carl" };
		await cut.InvokeAsync(() => managers.Get(x => x.UsersChanged).InvokeAsync([new ExchangeAccountRow { AccountId = 23, AccountName = "dora", DisplayName = "Dora" }]));
		await cut.InvokeAsync(() => members.Get(x => x.AccountsChanged).InvokeAsync([bob, carl]));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeServerDistributionListController.UpdateDistributionListGeneralSettings)));
		var update = fake.Calls.Single(c => c.Name == nameof(IExchangeServerDistributionListController.UpdateDistributionListGeneralSettings)).Args;
		Assert.Equal(new object?[] { 4, 15 }, update[..2]);
		var saved = (DistributionListEditGeneralUi)update[2]!;
		Assert.Equal(["dora"], saved.ManagerAccount.Select(a => a.AccountName));
		Assert.Equal([bob, carl], saved.MembersAccounts);
	}
}
