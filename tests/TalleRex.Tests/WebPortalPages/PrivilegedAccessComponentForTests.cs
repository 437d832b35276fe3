using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A peer's privileged access groups (part 053): the groups of the identity's domain and the peer's eligible
/// roles are offered, a stored choice keeps only what is still offered (ids compared in any case) and is handed back
/// at once, and loading the groups of an identity with no domain warns and clears the choice.</summary>
public class PrivilegedAccessComponentForTests
{
	[Fact]
	public async Task TheStoredChoiceShrinksToWhatIsOffered_AndAnIdentityWithoutDomainClearsIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (peers, fake) = ControllerFake.Create<IPeersController>((name, _) => name switch
		{
			nameof(IPeersController.IsPeerHasPimIdentity) => Task.FromResult(false),
			nameof(IPeersController.GetPamGroup) => Task.FromResult<PamService?>(new PamService
			{
				ShadowGroups = [new PamShadowGroup { Id = 12, DisplayName = "Admins" }, new PamShadowGroup { Id = 13 }]
			}),
			nameof(IPeersController.GetPimEligibleRoles) => Task.FromResult(new[] { new DirectoryRoleUi { RoleTemplateId = "role-a", DisplayName = "Global Reader" } }),
			nameof(IPeersController.GetPimEligibleGroups) => Task.FromResult(Array.Empty<PimEligibleEntraGroupUi>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(peers);
		var handedBack = new List<List<string>?>();

		var cut = context.Render<PrivilegedAccessComponentFor>(p => p.Add(x => x.PeerId, 2).Add(x => x.UseDropdownSelector, true)
			.Add(x => x.PAMIdentity, "adm@corp.local").Add(x => x.PAMIdentityGroups, ["12", "13", "gone", "ROLE-A"])
			.Add(x => x.PAMIdentityGroupsChanged, EventCallback.Factory.Create<List<string>?>(this, groups => handedBack.Add(groups))));

		cut.WaitForAssertion(() => Assert.Equal(["12", "role-a"], Assert.Single(handedBack)));
		Assert.Equal(["corp.local"], fake.Calls.Single(c => c.Name == nameof(IPeersController.GetPamGroup)).Args);

		cut.Render(p => p.Add(x => x.PAMIdentity, "adm"));
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await cut.FindAll("button").First(b => b.TextContent.Contains("LoadGroups")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(2, handedBack.Count));
		Assert.Null(handedBack[1]);
		Assert.Single(fake.Calls, c => c.Name == nameof(IPeersController.GetPamGroup));
		Assert.Contains("warning", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]));
	}
}
