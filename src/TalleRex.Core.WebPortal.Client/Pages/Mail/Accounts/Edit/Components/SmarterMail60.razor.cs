/*
 * Builds the same mail-account form as SmarterMail50, plus a domain-admin checkbox whose
 * visibility depends on a package quota. BindMailAccount stores the model and, for a non-null
 * account, awaits the Mail_AdminEnable quota for the account's package before asking for a render.
 * As a result, the first full form already knows whether to show the checkbox. Field setters write
 * straight into the bound model, and SaveMailAccount does nothing. With a null account, the quota
 * lookup is skipped, _isDomainAdminVisible keeps its previous value and the spinner is shown.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
public class SmarterMail60 : MailEditControlBase, IMailAccountEditControl
{
    private MailAccountUi _mailAccount;
    /// <summary>
    /// Set only when a non-null account is bound; it starts as false.
    /// </summary>
    private bool _isDomainAdminVisible;

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; }

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        this._mailAccount = mailAccount;
        if (this._mailAccount is not null)
        {
            // Awaited before StateHasChanged, so if GetQuota throws, the exception reaches the
            // caller and no re-render is requested.
            var quota = await PackageQuotasController.GetQuota(this._mailAccount.PackageId, QuotaUi.Mail_AdminEnable);
            // Only an allocated value of exactly 1 shows the checkbox; 0 or any other number hides
            // it.
            _isDomainAdminVisible = quota.QuotaAllocatedValue == 1;
        }
        this.StateHasChanged();
        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (this._mailAccount is not null)
        {
            if (this._mailAccount.Id > 0)
            {
                MailAccountFormFields.AddCheckBox(this, builder, 0, () => _mailAccount.ChangePassword, _mailAccount.ChangePassword, value => _mailAccount.ChangePassword = value);
            }
            // Sequence 5 fits between the change-password checkbox (0 to 4) and FirstName
            // (starting at 10).
            if (_isDomainAdminVisible)
            {
                MailAccountFormFields.AddCheckBox(this, builder, 5, () => _mailAccount.IsDomainAdmin, _mailAccount.IsDomainAdmin, value => _mailAccount.IsDomainAdmin = value);
            }
            MailAccountFormFields.AddTextEditor(this, builder, 10, null, () => _mailAccount.FirstName, _mailAccount.FirstName, value => _mailAccount.FirstName = value);
            MailAccountFormFields.AddTextEditor(this, builder, 20, null, () => _mailAccount.LastName, _mailAccount.LastName, value => _mailAccount.LastName = value);
            MailAccountFormFields.AddTextEditor(this, builder, 30, MailAccountFormFields.WideClass, () => _mailAccount.ReplyTo, _mailAccount.ReplyTo, value => _mailAccount.ReplyTo = value);
            MailAccountFormFields.AddTextAreaEditor(this, builder, 40, () => _mailAccount.Signature, _mailAccount.Signature, value => _mailAccount.Signature = value);
            MailAccountFormFields.AddSection(builder, 50, LocalizationHelper.Localize(this, "Autoresponder", null), section =>
            {
                MailAccountFormFields.AddCheckBox(this, section, 0, () => _mailAccount.ResponderEnabled, _mailAccount.ResponderEnabled, value => _mailAccount.ResponderEnabled = value);
                MailAccountFormFields.AddTextEditor(this, section, 10, MailAccountFormFields.WideClass, () => _mailAccount.ResponderSubject, _mailAccount.ResponderSubject, value => _mailAccount.ResponderSubject = value);
                MailAccountFormFields.AddHtmlEditor(this, section, 20, () => _mailAccount.ResponderMessage, _mailAccount.ResponderMessage, value => _mailAccount.ResponderMessage = value);
            });
            MailAccountFormFields.AddSection(builder, 60, LocalizationHelper.Localize(this, "MailForwarding", null), section =>
            {
                MailAccountFormFields.AddEmailsList(this, section, 0, () => _mailAccount.ForwardingAddresses, _mailAccount.ForwardingAddresses, value => _mailAccount.ForwardingAddresses = value);
                MailAccountFormFields.AddCheckBox(this, section, 10, () => _mailAccount.DeleteOnForward, _mailAccount.DeleteOnForward, value => _mailAccount.DeleteOnForward = value);
            });
            // Returning here keeps the spinner out of a rendered form.
            return;
        }
        // Sequence 70 sits above every number the form branch uses, including the optional 5.
        MailAccountFormFields.AddSpinner(builder, 70);
    }
}
