using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The peer edit page (EditBase) hosts the privileged access picker (part 053) on the peer's identity and
/// groups: the stored PIM group shows chosen by its name, and the save sends what the picker keeps.</summary>
public class PeerEditPamTests
{
	[Fact]
	public async Task TheStoredPimGroupShowsByName_AndTheSaveSendsThePickersChoice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (peers, fake) = ControllerFake.Create<IPeersController>((name, _) => name switch
		{
			nameof(IPeersController.GetPeerById) => Task.FromResult(new UserPeerEditModel { Username = "annpeer", PamAndPimIdentitiesIds = ["g-1", "gone"] }),
			nameof(IPeersController.IsPeerHasPimIdentity) => Task.FromResult(true),
			nameof(IPeersController.GetPimEligibleRoles) => Task.FromResult(Array.Empty<DirectoryRoleUi>()),
			nameof(IPeersController.GetPimEligibleGroups) => Task.FromResult(new[] { new PimEligibleEntraGroupUi { GroupId = "g-1", GroupDisplayName = "Helpdesk Elevated" } }),
			nameof(IPeersController.EditPeer) => Task.FromResult(3),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(peers);
		context.Services.AddSingleton(ControllerFake.Create<IPeerRolesController>((name, _) => Task.FromResult(Array.Empty<PeerRoleTinyUi>())).Controller);
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"admin","UserId":2}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<PeerEditTabs>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/peers-admin/edit?userId=2&peerId=3");

		var cut = context.Render<EditAdmin>();

		cut.WaitForAssertion(() => Assert.Contains("Helpdesk Elevated", cut.FindComponent<PrivilegedAccessComponentFor>().Markup));
		Assert.Equal(3, cut.FindComponent<PrivilegedAccessComponentFor>().Instance.PeerId);
		await cut.Find("form").SubmitAsync();
		var sent = (UserPeerEditModel)fake.Calls.Single(c => c.Name == nameof(IPeersController.EditPeer)).Args[1]!;
		Assert.Equal(["g-1"], sent.PamAndPimIdentitiesIds);
	}
}
