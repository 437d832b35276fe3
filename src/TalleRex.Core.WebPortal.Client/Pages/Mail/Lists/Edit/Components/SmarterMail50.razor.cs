/*
 * Loads a mail list into an edit control and keeps its reply mode in step with the UI.
 * BindMailList stores the list, fetches the package's mail accounts as moderator dropdown items
 * and re-renders. ReplyToModeChanged writes the chosen mode back to the stored list, so it has no
 * effect until a list is bound.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

public partial class SmarterMail50 : MailEditControlBase, IMailListEditControl
{
    private MailListUi _mailList;
    private IReadOnlyList<DropdownSelectorItem<string>> _moderators = [];

    [Inject] protected IMailController MailController { get; set; }

    public async Task BindMailList(MailListUi mailList)
    {
        // A null list keeps any earlier bound state and skips the account fetch.
        if (mailList is null)
        {
            return;
        }

        _mailList = mailList;

        var moderators = (await MailController.GetMailAccounts(mailList.PackageId, true))
            .Select(x => new DropdownSelectorItem<string>(x.PrincipalName.NameWithDomain, x.PrincipalName.NameWithDomain ?? string.Empty)).ToList();
        if (_mailList.Id > 0)
        {
            moderators = moderators.Where(x => MailHelper.GetDomainName(x.Key) == _mailList.PrincipalName.Domain).ToList();
        }
        _moderators = moderators.ToArray();
        // Re-renders because the moderators were replaced after an await.
        StateHasChanged();
    }

    private void ReplyToModeChanged(bool replyToList)
    {
        if (_mailList is not null)
        {
            // True maps to RepliesToList and false to RepliesToSender.
            _mailList.ReplyToMode = replyToList ? ReplyToUi.RepliesToList : ReplyToUi.RepliesToSender;
        }
    }
}
