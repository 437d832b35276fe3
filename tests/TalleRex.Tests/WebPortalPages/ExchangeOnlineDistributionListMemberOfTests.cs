using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online distribution list "member of" tab: a save sends only the groups added or removed since
/// the last save.</summary>
public class ExchangeOnlineDistributionListMemberOfTests
{
	[Fact]
	public async Task ASecondSave_DoesNotResendTheGroupsTheFirstSaveAdded()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<DListTabs>();
		context.ComponentFactories.AddStub<EOAccountList>();
		var sales = new EOAccount { DisplayName = "Sales", PrimaryEmailAddress = "sales@contoso.test" };
		var (lists, fake) = ControllerFake.Create<IExchangeOnlineDistributionListsController>((name, _) => name switch
		{
			nameof(IExchangeOnlineDistributionListsController.GetDistributionGroupMemberOf) => Task.FromResult(new[] { sales }),
			nameof(IExchangeOnlineDistributionListsController.GetDistributionGroup) => Task.FromResult(new EOAccount { DisplayName = "Team", PrimaryEmailAddress = "team@contoso.test" }),
			nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupMemberOf) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(lists);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/organizations/exchange-online/distribution-lists/member-of?orgItemId=4&packageId=2&name=team@contoso.test");

		var cut = context.Render<MemberOfTab>();
		cut.WaitForAssertion(() => cut.FindComponent<Stub<EOAccountList>>());
		var all = new EOAccount { DisplayName = "All", PrimaryEmailAddress = "all@contoso.test" };
		await cut.InvokeAsync(() => cut.FindComponent<Stub<EOAccountList>>().Instance.Parameters.Get(x => x.AccountsChanged).InvokeAsync([sales, all]));
		await cut.Find("form").SubmitAsync();
		cut.WaitForAssertion(() => Assert.Single(fake.Calls, c => c.Name == nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupMemberOf)));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count(c => c.Name == nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupMemberOf))));
		var updates = fake.Calls.Where(c => c.Name == nameof(IExchangeOnlineDistributionListsController.SetDistributionGroupMemberOf)).Select(c => (EODistributionGroupMemberOfUpdate)c.Args[2]!).ToList();
		Assert.Equal(["all@contoso.test"], updates[0].GroupsToAdd.Select(g => g.PrimaryEmailAddress));
		Assert.Empty(updates[1].GroupsToAdd);
		Assert.Empty(updates[1].GroupsToRemove);
	}
}
