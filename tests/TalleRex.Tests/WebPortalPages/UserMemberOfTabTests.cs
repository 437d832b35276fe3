using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user's "Member of" tab (014): the groups the user is in are listed, each with its name and address.</summary>
public class UserMemberOfTabTests
{
	[Fact]
	public async Task The_user_s_groups_are_listed_with_their_name_and_address()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<ActiveUserLayout>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<UserTabs>();
		var marketing = new ExchangeAccountUi { AccountId = 4, DisplayName = "Marketing", PrimaryEmailAddress = "marketing@acme.test", AccountType = ExchangeAccountType.Microsoft365Group };
		var (accounts, _) = ControllerFake.Create<IExchangeAccountController>((name, _) => name switch
		{
			nameof(IExchangeAccountController.GetOrganizationUserMemberOf) => Task.FromResult(new OrganizationUserMemberOfResponse { Accounts = [marketing] }),
			nameof(IExchangeAccountController.GetAccounts) => Task.FromResult(new[] { marketing }),
			_ => throw new InvalidOperationException(name)
		});
		var (menu, _) = ControllerFake.Create<IMenuController>((name, _) => Task.FromResult(new MenuDefaults()));
		context.Services.AddSingleton(accounts);
		context.Services.AddSingleton(menu);

		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/organization/active-users/edit-tabs/user-member-of?orgItemId=1&packageId=2&accountId=3");
		var cut = context.Render<MemberOf>();

		cut.WaitForAssertion(() => Assert.Contains("marketing@acme.test", cut.Find("table").TextContent));
		Assert.Contains("Marketing", cut.Find("table").TextContent);
	}
}
