/*
 * Edit control that, when bound, reads the package's domain-admin quota to decide whether the
 * domain-admin option shows, then re-renders. On save it only derives the ChangePassword flag from
 * the entered password.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;

public partial class SmarterMail100 : MailEditControlBase, IMailAccountEditControl
{
    #region Injects

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; } = null!;

    #endregion

    #region Private fields

    private MailAccountUi _mailAccount;
    /// <summary>
    /// Set only when a non-null account is bound; binding null keeps the previous value.
    /// </summary>
    private bool _isDomainAdminVisible;

    #endregion

    #region Implementation of IMailAccountEditControl

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        if (_mailAccount is not null)
        {
            var isDomainAdminQuota = await PackageQuotasController.GetQuota(_mailAccount.PackageId, QuotaUi.MailIsDomainAdmin);
            // Only an allocated value of exactly 1 shows the option; 0 or -1 hides it.
            _isDomainAdminVisible = isDomainAdminQuota.QuotaAllocatedValue == 1;
        }

        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
        if (mailAccount is not null)
        {
            // A null or empty password gives false, and any non-empty text, such as "x", gives
            // true.
            mailAccount.ChangePassword = !string.IsNullOrEmpty(mailAccount.Password);
        }
    }

    #endregion
}
