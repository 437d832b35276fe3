using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A user's OneDrive owners tab (part 014): accounts that already own the OneDrive are offered disabled,
/// an account without a UPN is offered under its Entra object id, and adding sends each picked account.</summary>
public class UserOneDriveOwnersTests
{
	[Fact]
	public async Task CurrentOwnersAreOfferedDisabled_AndEachPickIsAdded()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeAccountController>((name, _) => name == nameof(IExchangeAccountController.GetAccounts)
			? Task.FromResult(new[]
			{
				new ExchangeAccountUi { AccountType = ExchangeAccountType.User, DisplayName = "Ann", UserPrincipalName = "ann@contoso.com" },
				new ExchangeAccountUi { AccountType = ExchangeAccountType.User, DisplayName = "Ben", UserPrincipalName = "ben@contoso.com" },
				new ExchangeAccountUi { AccountType = ExchangeAccountType.SecurityGroup, DisplayName = "Sales", AzureObjectId = "obj-9" },
			})
			: throw new InvalidOperationException(name)).Controller);
		var (oneDrive, fake) = ControllerFake.Create<IUserOneDriveController>((name, _) => name switch
		{
			nameof(IUserOneDriveController.GetOneDriveOwners) => Task.FromResult(new[] { new SiteUserUi { Title = "Ann", UserPrincipalName = "ann@contoso.com" } }),
			nameof(IUserOneDriveController.SetOneDriveNewOwner) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(oneDrive);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<UserTabs>();
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("organizations/organization/active-users/edit-tabs/user-one-drive?accountId=31&name=zoe@contoso.com&orgItemId=4&packageId=2");

		var cut = context.Render<OneDrive>();
		cut.WaitForAssertion(() => cut.FindComponent<DropdownSelector<string>>());
		var owners = cut.FindComponent<DropdownSelector<string>>();
		var items = owners.Instance.Groups.SelectMany(g => g.Items).ToDictionary(i => i.Key, i => i.Disabled);
		Assert.Equal(new Dictionary<string, bool> { ["ann@contoso.com"] = true, ["ben@contoso.com"] = false, ["c:0t.c|tenant|obj-9"] = false }, items);

		await cut.InvokeAsync(() => owners.Instance.SelectedValuesChanged.InvokeAsync(["ben@contoso.com", "c:0t.c|tenant|obj-9"]));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Add").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count(c => c.Name == nameof(IUserOneDriveController.SetOneDriveNewOwner))));
		Assert.Equal([[4, "zoe@contoso.com", "ben@contoso.com"], [4, "zoe@contoso.com", "c:0t.c|tenant|obj-9"]],
			fake.Calls.Where(c => c.Name == nameof(IUserOneDriveController.SetOneDriveNewOwner)).Select(c => c.Args));
	}
}
