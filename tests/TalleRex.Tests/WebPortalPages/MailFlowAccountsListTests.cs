using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Online mailbox mail-flow account lists (part 055): the picker marks the accounts already on
/// the list as taken, and the account picked and added is handed back after those already listed.</summary>
public class MailFlowAccountsListTests
{
	[Fact]
	public async Task TakenAccountsAreDisabledAndAPickIsAppended()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var ann = new ExchangeOnlineAccountUi { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test" };
		var bob = new ExchangeOnlineAccountUi { DisplayName = "Bob", PrimaryEmailAddress = "bob@contoso.test" };
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name switch
		{
			nameof(IExchangeOnlineMailboxController.GetAccounts) => Task.FromResult(new[] { bob, ann }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		ExchangeOnlineAccountUi[]? handedBack = null;

		var cut = context.Render<MailFlowAccountsList>(p => p
			.Add(x => x.OrgItemId, 7)
			.Add(x => x.Options, ExchangeOnlineAccountOptions.Contacts)
			.Add(x => x.Accounts, [new ExchangeOnlineAccountUi { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.test" }])
			.Add(x => x.AccountsChanged, v => handedBack = v));

		var picker = cut.FindComponent<DropdownSelector<string>>();
		cut.WaitForAssertion(() => Assert.Equal(2, picker.Instance.Groups.SelectMany(g => g.Items).Count()));
		var offered = picker.Instance.Groups.SelectMany(g => g.Items).ToDictionary(i => i.Key, i => i.Disabled);
		Assert.True(offered["ann@contoso.test"]);
		Assert.False(offered["bob@contoso.test"]);
		Assert.True(cut.Find("button.mfa-add-btn").HasAttribute("disabled"));

		await cut.InvokeAsync(() => picker.Instance.SelectedValueChanged.InvokeAsync("bob@contoso.test"));
		await cut.InvokeAsync(() => cut.Find("button.mfa-add-btn").Click());

		Assert.Equal(7, (int)fake.Calls.Single().Args[0]!);
		Assert.NotNull(handedBack);
		Assert.Equal(["ann@contoso.test", "bob@contoso.test"], handedBack!.Select(a => a.PrimaryEmailAddress));
		Assert.Same(bob, handedBack[1]);
		Assert.True(picker.Instance.Groups.SelectMany(g => g.Items).Single(i => i.Key == "bob@contoso.test").Disabled);
	}
}
