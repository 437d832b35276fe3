using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online distribution list mail flow (part 055): a list that already names accepted senders opens
/// on "only selected senders" with those senders listed, one with no rejected senders opens on "none" with no
/// reject list, and with no forwarding address forwarding starts off.</summary>
public class ExchangeOnlineMailFlowTests
{
	[Fact]
	public async Task TheSenderChoicesStartFromTheListsTheModelHolds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (accounts, fake) = ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name switch
		{
			nameof(IExchangeOnlineAccountController.GetAccounts) => Task.FromResult(Array.Empty<EOAccount>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(accounts);
		var ann = new EOAccount { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test" };
		var model = new EOMailFlowUi { AcceptAccounts = [ann], RejectAccounts = [] };

		var cut = context.Render<EOMailFlow>(p => p.Add(x => x.OrgItemId, 7).Add(x => x.Model, model));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("input[type=radio]")));
		Assert.True(cut.Find("input[type=radio][value=OnlySelected]").HasAttribute("checked"));
		Assert.True(cut.Find("input[type=radio][value=None]").HasAttribute("checked"));
		var lists = cut.FindComponents<EOAccountList>();
		Assert.Same(model.AcceptAccounts, Assert.Single(lists).Instance.Accounts);
		Assert.DoesNotContain(cut.FindComponents<EOAccountSelector>(), s => s.Instance.Class == "mb-3 mt-3");
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IExchangeOnlineAccountController.GetAccount));
	}

	[Fact]
	public async Task TheForwardingAccountIsLookedUpByTheForwardingAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var bob = new EOAccount { DisplayName = "Bob", PrimaryEmailAddress = "bob@contoso.test" };
		var (accounts, fake) = ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name switch
		{
			nameof(IExchangeOnlineAccountController.GetAccount) => Task.FromResult(bob),
			nameof(IExchangeOnlineAccountController.GetAccounts) => Task.FromResult(new[] { bob }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(accounts);

		var cut = context.Render<EOMailFlow>(p => p.Add(x => x.OrgItemId, 7).Add(x => x.Name, "sales@contoso.test")
			.Add(x => x.ForwardingAddress, "bob@contoso.test").Add(x => x.Model, new EOMailFlowUi()));

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IExchangeOnlineAccountController.GetAccount)));
		Assert.Equal([7, "bob@contoso.test"], fake.Calls.First(c => c.Name == nameof(IExchangeOnlineAccountController.GetAccount)).Args);
	}
}
