/*
 * Stores the mail account it is bound to and re-renders the component, but its save step writes
 * nothing back, so the account leaves this control unchanged.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;

public partial class SmarterMail : MailEditControlBase, IMailAccountEditControl
{
    #region Private fields

    private MailAccountUi _mailAccount;

    #endregion

    #region Implementation of IMailAccountEditControl

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        // Requests a re-render so the markup reflects the newly bound account.
        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    #endregion
}
