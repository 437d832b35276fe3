using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Exchange Online accounts list of the mailbox edit tabs (part 065): the picker offers the loaded and
/// the extra accounts, those already listed (matched by address) disabled, and adding a pick hands the parent the
/// list with the pick appended, as owner.</summary>
public class ExchangeOnlineAccountsListTests
{
	[Fact]
	public async Task ListedAccountsAreOfferedDisabled_AndAPickIsAddedAsOwner()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mailboxes, fake) = ControllerFake.Create<IExchangeOnlineMailboxController>((name, _) => name == nameof(IExchangeOnlineMailboxController.GetAccounts)
			? Task.FromResult(new[]
			{
				new ExchangeOnlineAccountUi { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.com" },
				new ExchangeOnlineAccountUi { DisplayName = "Ben", PrimaryEmailAddress = "ben@contoso.com" },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(mailboxes);
		var listed = new ExchangeOnlineAccountUi { DisplayName = "Ann", PrimaryEmailAddress = "ann@contoso.com", PublicFolderPermission = PublicFolderPermissionType.Owner };
		var folder = new ExchangeOnlineAccountUi { DisplayName = "Sales folder", Id = "pf-1", SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.PublicFolder };
		ExchangeOnlineAccountUi[]? sent = null;

		var cut = context.Render<ExchangeOnlineAccountsList>(p => p.Add(x => x.OrgItemId, 4)
			.Add(x => x.Options, ExchangeOnlineAccountOptions.PublicFolders)
			.Add(x => x.ExtraAccounts, [folder])
			.Add(x => x.Accounts, [listed])
			.Add(x => x.AccountsChanged, (ExchangeOnlineAccountUi[] v) => sent = v));

		cut.WaitForAssertion(() => Assert.Contains(cut.FindComponents<DropdownSelector<string>>(), d => d.Instance.Groups.Count > 0));
		var picker = cut.FindComponents<DropdownSelector<string>>().First(d => d.Instance.Groups.Count > 0);
		Assert.Equal([4, ExchangeOnlineAccountOptions.PublicFolders], fake.Calls.Single().Args);
		Assert.Equal(new Dictionary<string, bool> { ["ann@contoso.com"] = true, ["ben@contoso.com"] = false, ["pf-1"] = false },
			picker.Instance.Groups.SelectMany(g => g.Items).ToDictionary(i => i.Key, i => i.Disabled));

		await cut.InvokeAsync(() => picker.Instance.SelectedValueChanged.InvokeAsync("pf-1"));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Add").ClickAsync(new());

		Assert.Equal([listed, folder], sent);
		Assert.Equal(PublicFolderPermissionType.Owner, folder.PublicFolderPermission);
	}
}
