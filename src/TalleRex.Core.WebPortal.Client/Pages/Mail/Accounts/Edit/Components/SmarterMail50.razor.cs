/*
 * Defines the contract a parent uses to hand a MailAccountUi to an edit control, and implements it
 * with a form that starts as a spinner. BindMailAccount stores the model and forces a render,
 * after which BuildRenderTree lays out the fields. Every field's setter writes straight into the
 * bound MailAccountUi, so edits are already in that object when the parent later calls
 * SaveMailAccount, which does nothing here.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;
/// <summary>
/// Implemented by both edit controls, so a parent can bind or save either one through the same two
/// calls.
/// </summary>
public interface IMailAccountEditControl
{
    Task BindMailAccount(MailAccountUi mailAccount);
    void SaveMailAccount(MailAccountUi mailAccount);
}
public class SmarterMail50 : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Stays null until BindMailAccount runs; while null, the render shows only the spinner.
    /// </summary>
    private MailAccountUi _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        this._mailAccount = mailAccount;
        // Binding happens through a direct method call rather than a parameter, so Blazor would
        // not re-render on its own without this.
        this.StateHasChanged();
        // The method finishes synchronously; this await only fills out the async signature.
        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (this._mailAccount is not null)
        {
            // The change-password checkbox appears only for a positive Id; an account with Id 0 or
            // less skips it.
            if (this._mailAccount.Id > 0)
            {
                MailAccountFormFields.AddCheckBox(this, builder, 0, () => _mailAccount.ChangePassword, _mailAccount.ChangePassword, value => _mailAccount.ChangePassword = value);
            }
            // Top-level numbers step by 10, leaving room for each helper's +1 to +4 parameters and
            // for extra fields between them.
            MailAccountFormFields.AddTextEditor(this, builder, 10, null, () => _mailAccount.FirstName, _mailAccount.FirstName, value => _mailAccount.FirstName = value);
            MailAccountFormFields.AddTextEditor(this, builder, 20, null, () => _mailAccount.LastName, _mailAccount.LastName, value => _mailAccount.LastName = value);
            MailAccountFormFields.AddTextEditor(this, builder, 30, MailAccountFormFields.WideClass, () => _mailAccount.ReplyTo, _mailAccount.ReplyTo, value => _mailAccount.ReplyTo = value);
            MailAccountFormFields.AddTextAreaEditor(this, builder, 40, () => _mailAccount.Signature, _mailAccount.Signature, value => _mailAccount.Signature = value);
            // The section title is localized, and the fields inside restart their numbering at 0
            // in their own fragment.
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
        // Sequence 70 does not collide with any frame the form branch uses.
        MailAccountFormFields.AddSpinner(builder, 70);
    }
}
