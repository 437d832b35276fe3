/*
 * Renders an edit form for one mail account in three titled sections: user settings with a
 * first-name field, autoresponder settings, and forwarding addresses. BindMailAccount supplies the
 * account and triggers a render, and while none is bound a labeled spinner is shown instead.
 * Inputs take their current values from the bound object and write edits back into it through
 * callbacks, so the object passed in is changed in place. Each frame has a fixed sequence number
 * that Blazor uses to line up renders when diffing.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components;

public class Merak : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Null until bound, and that null check picks between the spinner and the form. Callbacks
    /// write into this same reference, which belongs to the caller.
    /// </summary>
    private MailAccountUi _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        // This render request swaps the spinner for the sections. The returned task is already
        // finished.
        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 44 and 45 are reserved for the spinner, after the form's 0 to 43. This
        // keeps the two branches apart in the diff, and new form fields should take numbers that
        // do not clash with them.
        if (_mailAccount == null)
        {
            builder.OpenComponent<Spinner>(44);
            builder.AddComponentParameter(45, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // The first name is wrapped in its own titled section, unlike the autoresponder and
        // forwarding blocks, which group several controls.
        builder.OpenComponent<MailFormSection>(0);
        builder.AddComponentParameter(1, "Title", this.Localize<Merak>("UserSettings", null));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<EditorWithLabelFor<string>>(3);
            section.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => _mailAccount.FirstName));
            // Nested content builders: the section holds the labeled wrapper, and the wrapper
            // holds the text input that actually edits FirstName.
            section.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(6);
                editor.AddComponentParameter(7, "Value", _mailAccount.FirstName);
                // The callback reads the field at the moment it runs, so a rebind before the user
                // types redirects the write to the new account.
                editor.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.FirstName = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n    ");

        builder.OpenComponent<MailFormSection>(10);
        // The heading is looked up under the key Autoresponder through the localization helper for
        // this component type.
        builder.AddComponentParameter(11, "Title", this.Localize<Merak>("Autoresponder", null));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<CheckBoxFor<bool>>(13);
            section.AddComponentParameter(14, "Class", "mail-form-field-wide mail-form-check");
            section.AddComponentParameter(15, "For", (Expression<Func<bool>>)(() => _mailAccount.ResponderEnabled));
            section.AddComponentParameter(16, "Value", _mailAccount.ResponderEnabled);
            section.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailAccount.ResponderEnabled = value));
            section.CloseComponent();
            section.AddMarkupContent(18, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(19);
            section.AddComponentParameter(20, "Class", "mail-form-field-wide");
            section.AddComponentParameter(21, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderSubject));
            section.AddComponentParameter(22, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(23);
                editor.AddComponentParameter(24, "Value", _mailAccount.ResponderSubject);
                editor.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderSubject = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
            section.AddMarkupContent(26, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(27);
            section.AddComponentParameter(28, "Class", "mail-form-field-wide");
            section.AddComponentParameter(29, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderMessage));
            section.AddComponentParameter(30, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(31);
                // The message area is fixed at five rows, passed as a nullable int.
                editor.AddComponentParameter(32, "Rows", (int?)5);
                editor.AddComponentParameter(33, "Value", _mailAccount.ResponderMessage);
                editor.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderMessage = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(35, "\r\n    ");

        builder.OpenComponent<MailFormSection>(36);
        builder.AddComponentParameter(37, "Title", this.Localize<Merak>("MailForwarding", null));
        builder.AddComponentParameter(38, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<EmailsList>(39);
            section.AddComponentParameter(40, "Class", "mail-form-field-wide");
            section.AddComponentParameter(41, "For", (Expression<Func<string[]>>)(() => _mailAccount.ForwardingAddresses));
            // The address list gets the current array, and its change callback replaces
            // ForwardingAddresses with the array it reports.
            section.AddComponentParameter(42, "Emails", _mailAccount.ForwardingAddresses);
            section.AddComponentParameter(43, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailAccount.ForwardingAddresses = value));
            section.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
