using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The users card of a device (053): a user shows by email, else by the name without its domain, links to
/// the organization user's page when it is one (the deleted user's page for a former user), and the second tab shows
/// the device's former users.</summary>
public class DeviceUsersInfoTests
{
	[Fact]
	public async Task UsersShowByEmailOrBareName_AndLinkToTheirUserPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<UsersInfo>(p => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 3)
			.Add(x => x.CurrentUsers, [new LoadedUserUi { Email = "ann@contoso.test", UserName = @"CONTOSO\ann", AccountId = 11 }, new LoadedUserUi { UserName = @"CONTOSO\bob" }])
			.Add(x => x.FormerUsers, [new LoadedUserUi { UserName = "cid", AccountId = 12, IsDeletedOrgUser = true }]));

		var items = cut.FindAll(".users-list__item");
		Assert.Equal(["ann@contoso.test", "bob"], items.Select(i => i.TextContent.Trim()));
		var ann = items[0].QuerySelector("a")!.GetAttribute("href")!;
		Assert.Contains("organizations/organization/active-users/edit?", ann, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("=11", ann);
		Assert.Null(items[1].QuerySelector("a"));

		cut.FindAll("button.info-card__tab")[1].Click();
		var cid = cut.Find(".users-list__item a");
		Assert.Equal("cid", cid.TextContent.Trim());
		Assert.Contains("organizations/organization/deleted-user", cid.GetAttribute("href")!, StringComparison.OrdinalIgnoreCase);
	}
}
