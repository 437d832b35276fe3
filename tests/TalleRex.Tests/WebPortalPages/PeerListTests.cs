using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The peers list of an account (053): of the user's peers it lists those the form names, and deleting the
/// rows selected hands back the other names.</summary>
public class PeerListTests
{
	[Fact]
	public async Task ListsTheNamedPeers_AndDeletingSelectedRowsHandsBackTheRest()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (peers, fake) = ControllerFake.Create<IPeersController>((name, _) => name == nameof(IPeersController.GetPeersAll)
			? Task.FromResult(new[]
			{
				new PeerRow { UserId = 1, UserName = "ann", FullName = "Ann Avery" },
				new PeerRow { UserId = 2, UserName = "bob", FullName = "Bob Brown" },
				new PeerRow { UserId = 3, UserName = "cid", FullName = "Cid Cole" },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(peers);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var handedBack = new List<int[]>();

		var cut = context.Render<PeerList>(p => p.Add(x => x.UserId, 8).Add(x => x.PeerIds, [1, 3])
			.Add(x => x.HideServerAdmin, true).Add(x => x.PeerIdsChanged, ids => handedBack.Add(ids)));

		cut.WaitForAssertion(() => Assert.Collection(cut.FindAll("tbody tr"),
			r => Assert.Contains("Ann Avery", r.TextContent), r => Assert.Contains("Cid Cole", r.TextContent)));
		Assert.Equal(new object?[] { 8, false }, fake.Calls.First().Args);
		cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Ann Avery")).QuerySelector("input[type=checkbox]")!.Change(true);
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Delete").Click();

		Assert.Equal([3], Assert.Single(handedBack));
	}
}
