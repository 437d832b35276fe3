using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Online recipient list and its account selector (part 065): excluded recipients (matched by
/// address, whatever the case) are not offered, listed ones are offered disabled, and adding the picks hands the
/// parent the list with each new recipient once, skipping a pick whose address is already listed.</summary>
public class EOAccountListTests
{
	[Fact]
	public async Task ExcludedAreNotOffered_ListedAreDisabled_AndAListedAddressIsNotAddedTwice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var options = new EOAccountOptions { Mailboxes = true };
		var (accounts, fake) = ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name == nameof(IExchangeOnlineAccountController.GetAccounts)
			? Task.FromResult(new[]
			{
				new EOAccount { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.com" },
				new EOAccount { DisplayName = "Ben", PrimaryEmailAddress = "ben@contoso.com" },
				new EOAccount { DisplayName = "Zed", PrimaryEmailAddress = "ZED@contoso.com" },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(accounts);
		var listed = new EOAccount { DisplayName = "Ann", PrimaryEmailAddress = "ANN@contoso.com" };
		List<EOAccount>? sent = null;

		var cut = context.Render<EOAccountList>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.Options, options)
			.Add(x => x.Accounts, [listed])
			.Add(x => x.ExcludeAccounts, [new EOAccount { DisplayName = "Z", PrimaryEmailAddress = "zed@contoso.com" }])
			.Add(x => x.AccountsChanged, (List<EOAccount> v) => sent = v));

		var selector = cut.FindComponent<Select2<Select2Group, string>>();
		cut.WaitForAssertion(() => Assert.NotNull(selector.Instance.Items));
		Assert.Equal([4, options], fake.Calls.Single().Args);
		Assert.Equal(new Dictionary<string, bool> { ["ann@contoso.com"] = true, ["ben@contoso.com"] = false },
			selector.Instance.Items!.SelectMany(g => g.Items).ToDictionary(i => i.Value, i => i.Disabled));

		await cut.InvokeAsync(() => selector.Instance.OnChanged.InvokeAsync(["ben@contoso.com", "ann@contoso.com"]));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Add").ClickAsync(new());

		Assert.Equal(["ANN@contoso.com", "ben@contoso.com"], sent!.Select(a => a.PrimaryEmailAddress));
	}

	[Fact]
	public async Task RemovingOneRecipientWithoutAnAddress_KeepsTheOtherRecipientsWithoutAnAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IExchangeOnlineAccountController>((name, _) => name == nameof(IExchangeOnlineAccountController.GetAccounts)
			? Task.FromResult(Array.Empty<EOAccount>())
			: throw new InvalidOperationException(name)).Controller);
		var roomA = new EOAccount { DisplayName = "Room A" };
		var roomB = new EOAccount { DisplayName = "Room B" };
		List<EOAccount>? sent = null;

		var cut = context.Render<EOAccountList>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.Options, new EOAccountOptions { Mailboxes = true })
			.Add(x => x.Accounts, [roomA, roomB])
			.Add(x => x.AccountsChanged, (List<EOAccount> v) => sent = v));

		var table = cut.FindComponent<SimpleTable<EOAccount>>();
		await cut.InvokeAsync(() => table.Instance.OnSelectedChanged.InvokeAsync([roomA]));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Delete").ClickAsync(new());

		Assert.Equal([roomB], sent);
	}
}
