/*
 * Stores the mail account passed to BindMailAccount and asks the component to re-render so the
 * edit view shows it.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;

public partial class HMailServer5 : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Null until BindMailAccount first runs.
    /// </summary>
    private MailAccountUi? _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;
        // Queues a re-render so markup reading the field shows the newly bound account.
        StateHasChanged();

        // The method finishes synchronously, and this await only fits the Task-returning
        // signature.
        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }
}
