/*
 * Binds a mail list to this edit component by storing it and loading the accounts of its package
 * through the injected mail controller, then turning each account's name with domain into a
 * moderator dropdown option and re-rendering.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

public partial class IceWarp : MailEditControlBase, IMailListEditControl
{
	[Inject]
	protected IMailController MailController { get; set; } = null!;
	
	private Dto.Mail.Lists.MailListUi? _mailList;
	
	private IReadOnlyList<DropdownSelectorItem<string>> _moderators = [];
	
	public async Task BindMailList(Dto.Mail.Lists.MailListUi mailList)
	{
		// A null list returns early and keeps the earlier list and moderators.
		if (mailList == null)
		{
			return;
		}
		
		_mailList = mailList;

		var accounts = await MailController.GetMailAccounts(mailList.PackageId, true);
		// Only the second argument falls back to an empty string for a null name.
		_moderators = accounts.Select(x => new DropdownSelectorItem<string>(x.PrincipalName.NameWithDomain, x.PrincipalName.NameWithDomain ?? string.Empty)).ToArray();
		
		StateHasChanged();
		
		await Task.CompletedTask;
	}
}
