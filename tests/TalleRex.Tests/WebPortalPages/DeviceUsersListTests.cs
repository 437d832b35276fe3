using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The users of a device's general tab (053): each user links to its account in the device's space and
/// organization, a deleted user to the deleted user's view instead of the user editor.</summary>
public class DeviceUsersListTests
{
	[Fact]
	public async Task ADeletedUserLinksToTheDeletedUsersView()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<UsersList>(p => p.Add(x => x.PackageId, 3).Add(x => x.OrgItemId, 8).Add(x => x.Users,
		[
			new DeviceUserInfoUi { AccountId = 41, AccountType = ExchangeAccountType.DeletedUser, AccountDisplayName = "Gone" },
			new DeviceUserInfoUi { AccountId = 42, AccountType = ExchangeAccountType.User, AccountDisplayName = "Here" },
		]));

		var links = cut.FindAll(".user-item a").ToDictionary(a => a.TextContent.Trim(), a => a.GetAttribute("href")!);
		Assert.Contains("organizations/organization/deleted-user", links["Gone"]);
		Assert.Contains("41", links["Gone"]);
		Assert.Contains("organizations/organization/active-users/edit?", links["Here"]);
		Assert.Contains("42", links["Here"]);
		Assert.All(links.Values, href => Assert.Contains("packageId=3&orgItemId=8", href));
	}
}
