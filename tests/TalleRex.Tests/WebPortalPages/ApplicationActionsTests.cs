using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The applications' bulk actions (053): a team member sees only the actions that the role grants, adding
/// to a device app group with Update on the app groups, blocking updates only with Write on it.</summary>
public class ApplicationActionsTests
{
	[Fact]
	public async Task A_team_member_sees_only_the_actions_the_role_grants()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """
			{"IsAuthenticated":true,"UserName":"ann","UserId":42,"IsPeer":true,"PeerRoleId":5,
			 "Permissions":{"DeviceAppGroups":3,"Applications.DisableApplicationUpdates":1}}
			""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<ApplicationActions>(p => p.Add(x => x.OrgItemId, 5));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("a.dropdown-item").Count));
		var items = cut.FindAll("a.dropdown-item").Select(a => a.TextContent.Trim()).ToArray();
		Assert.Contains(items, i => i.Contains("AddToDeviceAppGroup", StringComparison.OrdinalIgnoreCase) || i.Contains("group", StringComparison.OrdinalIgnoreCase));
		Assert.DoesNotContain(items, i => i.Contains("Disable", StringComparison.OrdinalIgnoreCase) || i.Contains("Enable", StringComparison.OrdinalIgnoreCase));
	}
}
