using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The SmarterMail 5 editor of a mail list (part 073): a saved list offers as moderators only the space's
/// mailboxes of its own domain, a new list every mailbox of the space; the "reply to list" box switches between
/// replies to the list and to the sender.</summary>
public class MailListSmarterMail50Tests
{
	[Theory]
	[InlineData(0, new[] { "ann@list.test", "bob@other.test" })]
	[InlineData(5, new[] { "ann@list.test" })]
	public async Task ModeratorsComeFromTheListsDomainOnceSaved(int listId, string[] offered)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (mail, fake) = ControllerFake.Create<IMailController>((name, _) => name == nameof(IMailController.GetMailAccounts)
			? Task.FromResult(new[]
			{
				new MailAccountUi { PrincipalName = new PrincipalName { Name = "ann", Domain = "list.test" } },
				new MailAccountUi { PrincipalName = new PrincipalName { Name = "bob", Domain = "other.test" } },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(mail);
		var list = new MailListUi { Id = listId, PackageId = 2, PrincipalName = new PrincipalName { Name = "news", Domain = "list.test" }, ReplyToMode = ReplyToUi.RepliesToSender };

		var cut = context.Render<SmarterMail50>(p => p.AddCascadingValue(new EditContext(list)));
		await cut.InvokeAsync(() => cut.Instance.BindMailList(list));

		Assert.Equal(new object?[] { 2, true }, Assert.Single(fake.Calls).Args);
		Assert.Equal(offered, cut.FindComponent<DropdownSelector<string>>().Instance.Items.Select(i => i.Key));
		var replyToList = cut.FindAll("input[type=checkbox]").Last();
		replyToList.Change(true);
		Assert.Equal(ReplyToUi.RepliesToList, list.ReplyToMode);
		cut.FindAll("input[type=checkbox]").Last().Change(false);
		Assert.Equal(ReplyToUi.RepliesToSender, list.ReplyToMode);
	}
}
