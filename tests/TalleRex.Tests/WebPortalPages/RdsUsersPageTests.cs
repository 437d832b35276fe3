using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using RdsUsersIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.RDSUsers.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS users page (016): it lists the sessions of the first organization and logs a user off its host
/// once the user confirms.</summary>
public class RdsUsersPageTests
{
	[Fact]
	public async Task ASession_IsListed_AndLoggedOff()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Read));
		var session = new RdsUserSessionUi { UserName = "ann", HostServer = "rdsh1", UnifiedSessionId = "3", SessionState = "STATE_ACTIVE", ItemId = 9, CollectionName = "Office" };
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetExchangeOrganizationsWithRdsCollection) => Task.FromResult(new[] { new ExchangeOrganizationUi { ItemId = 9, OrganizationName = "Contoso" } }),
			nameof(IRdsController.GetRdsUserSessions) => Task.FromResult(new[] { session }),
			nameof(IRdsController.LogOffRdsUser) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		context.Services.AddSingleton(ControllerFake.Create<IRdsCollectionController>((name, _) => throw new InvalidOperationException(name)).Controller);

		var cut = context.Render<RdsUsersIndex>();

		cut.WaitForAssertion(() => Assert.Contains("rdsh1", cut.Markup));
		Assert.Equal(new object?[] { 9 }, fake.Calls.First(c => c.Name == nameof(IRdsController.GetRdsUserSessions)).Args);
		await cut.Find(".rdu-row-logoff").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRdsController.LogOffRdsUser)));
		Assert.Equal(new object?[] { 9, "3", "rdsh1", null, null }, fake.Calls.Single(c => c.Name == nameof(IRdsController.LogOffRdsUser)).Args);
	}
}
