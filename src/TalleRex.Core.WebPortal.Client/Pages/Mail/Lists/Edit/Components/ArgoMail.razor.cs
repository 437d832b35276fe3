/*
 * Editor section that stores the mail list received through BindMailList and re-renders. It lives
 * in the Components namespace where the edit page looks up editor types by provider name.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

/// <summary>
/// Argomail: reply-to mode, posting mode and members.
/// </summary>
public partial class ArgoMail : MailEditControlBase, IMailListEditControl
{
    MailListUi? _mailList;

    public async Task BindMailList(MailListUi mailList)
    {
        _mailList = mailList;
        // The call originates in the parent page, so the component must request its own re-render.
        StateHasChanged();
        await Task.CompletedTask;
    }
}
