using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using PeerRolesIndex = TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The peer roles list (part 052): a reseller's inheritance save sends only the rows whose box ends up changed;
/// ticking a box and unticking it again leaves nothing to send for that role.</summary>
public class PeerRolesIndexTests
{
	[Fact]
	public async Task SavingInheritance_SendsOnlyTheRowsLeftChanged()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetUserInfo) => Task.FromResult(new UserUi { UserId = 5, Role = UserRoleUi.Reseller }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		Dictionary<int, bool>? sent = null;
		var (roles, fake) = ControllerFake.Create<IPeerRolesController>((name, args) => name switch
		{
			nameof(IPeerRolesController.GetPeerRoles) => Task.FromResult(new[]
			{
				new PeerRoleRow { Id = 1, OwnerUserId = 5, Name = "Helpdesk" },
				new PeerRoleRow { Id = 2, OwnerUserId = 5, Name = "Billing" },
			}),
			// the page clears its pending changes after the call, so they are copied when sent
			nameof(IPeerRolesController.SetInheritance) => Task.FromResult(sent = new Dictionary<int, bool>((Dictionary<int, bool>)args[1]!)),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(roles);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/account/peer-roles/index?userId=5");

		var cut = context.Render<PeerRolesIndex>();
		cut.WaitForAssertion(() => Assert.Contains("Billing", cut.Markup));
		AngleSharp.Dom.IElement Box(string role) => cut.FindAll("tr").Single(r => r.TextContent.Contains(role)).QuerySelector("input[type=checkbox]")!;
		Box("Helpdesk").Change(true);
		Box("Billing").Change(true);
		Box("Billing").Change(false);
		cut.Find(".peer-roles-inheritance-button").Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IPeerRolesController.SetInheritance)));
		Assert.Equal(5, (int)fake.Calls.Single(c => c.Name == nameof(IPeerRolesController.SetInheritance)).Args[0]!);
		Assert.Equal(new Dictionary<int, bool> { [1] = true }, sent);
	}
}
