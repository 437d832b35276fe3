using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Account;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The peer edit tabs (part 052): the locations access tab is offered only for a saved peer whose customer
/// has a locations quota (asked of the server only then), and the active tab is the one named, else the first.</summary>
public class PeerEditTabsTests
{
	[Theory]
	[InlineData(3, true, PeerEditTab.LocationsAccess, new[] { "GeneralSettings", "LocationsAccess" }, "LocationsAccess")]
	[InlineData(3, false, PeerEditTab.LocationsAccess, new[] { "GeneralSettings" }, "GeneralSettings")]
	[InlineData(0, true, PeerEditTab.GeneralSettings, new[] { "GeneralSettings" }, "GeneralSettings")]
	public async Task TheLocationsTabNeedsASavedPeerAndTheQuota(int peerId, bool quota, PeerEditTab active, string[] tabs, string activeText)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (locations, fake) = ControllerFake.Create<IPeersLocationsController>((name, _) => name switch
		{
			nameof(IPeersLocationsController.CheckOrganizationLocationsQuota) => Task.FromResult(quota),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(locations);

		var cut = context.Render<PeerEditTabs>(p => p
			.Add(x => x.PeerId, peerId)
			.Add(x => x.UserId, 7)
			.Add(x => x.ActiveTab, active));

		cut.WaitForAssertion(() => cut.Find(".peer-edit-tabs"));
		var items = cut.FindComponent<NavTabs>().Instance.Items;
		Assert.Equal(tabs, items.Select(i => i.Text));
		Assert.Equal(activeText, cut.Find(".peer-edit-tabs-mobile-active").TextContent);
		Assert.Equal(peerId > 0 ? new object?[] { 7 } : [], fake.Calls.Select(c => c.Args[0]).ToArray());
	}
}
