/*
 * Stores the mail account passed in by the caller and re-renders the component so it shows that
 * account.
 */
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;

public partial class IceWarp : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Null until BindMailAccount is first called.
    /// </summary>
    private MailAccountUi? _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        // Queues a re-render so the view picks up the new account, not waiting for some other
        // event to trigger one.
        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }
}
