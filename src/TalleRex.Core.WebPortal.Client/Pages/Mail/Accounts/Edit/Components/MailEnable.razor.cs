/*
 * Renders an edit form for one mail account with a reply-to field, an autoresponder section and a
 * forwarding address list. BindMailAccount stores the account and asks for a render, and before
 * that only a labeled spinner appears. Each editor reads its value from the bound object and
 * writes changes back to the same property through a callback, so the caller's object is updated
 * as the user edits. Fixed sequence numbers identify each frame so that Blazor can diff one render
 * against the next.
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

public class MailEnable : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Shared by every editor callback, and null means no account has been bound yet. Because it is
    /// the caller's own reference, edits are visible to whoever passed it in.
    /// </summary>
    private MailAccountUi _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        // Requesting a render here replaces the spinner with the form. The method completes
        // synchronously despite its async signature.
        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The spinner uses sequence numbers 42 and 43, which follow the form's 0 to 41, so the
        // loading and loaded branches never share a frame number.
        if (_mailAccount == null)
        {
            builder.OpenComponent<Spinner>(42);
            builder.AddComponentParameter(43, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        // The reply-to editor is the only top-level field and is given the wide field class,
        // unlike the fields grouped in sections below.
        builder.AddComponentParameter(1, "Class", "mail-form-field-wide");
        builder.AddComponentParameter(2, "For", (Expression<Func<string>>)(() => _mailAccount.ReplyTo));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(4);
            editor.AddComponentParameter(5, "Value", _mailAccount.ReplyTo);
            // The assignment runs at input time through the captured component, so it targets the
            // account bound when the user types.
            editor.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ReplyTo = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");

        builder.OpenComponent<MailFormSection>(8);
        // The title is resolved by resource key through the localization helper, scoped to this
        // component type.
        builder.AddComponentParameter(9, "Title", this.Localize<MailEnable>("Autoresponder", null));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<CheckBoxFor<bool>>(11);
            section.AddComponentParameter(12, "Class", "mail-form-field-wide mail-form-check");
            section.AddComponentParameter(13, "For", (Expression<Func<bool>>)(() => _mailAccount.ResponderEnabled));
            section.AddComponentParameter(14, "Value", _mailAccount.ResponderEnabled);
            section.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailAccount.ResponderEnabled = value));
            section.CloseComponent();
            section.AddMarkupContent(16, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(17);
            section.AddComponentParameter(18, "Class", "mail-form-field-wide");
            section.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderSubject));
            section.AddComponentParameter(20, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(21);
                editor.AddComponentParameter(22, "Value", _mailAccount.ResponderSubject);
                editor.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderSubject = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
            section.AddMarkupContent(24, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(25);
            section.AddComponentParameter(26, "Class", "mail-form-field-wide");
            section.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderMessage));
            section.AddComponentParameter(28, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(29);
                // Five rows for the autoresponder body, passed as a nullable int.
                editor.AddComponentParameter(30, "Rows", (int?)5);
                editor.AddComponentParameter(31, "Value", _mailAccount.ResponderMessage);
                editor.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderMessage = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\r\n    ");

        builder.OpenComponent<MailFormSection>(34);
        builder.AddComponentParameter(35, "Title", this.Localize<MailEnable>("MailForwarding", null));
        builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<EmailsList>(37);
            section.AddComponentParameter(38, "Class", "mail-form-field-wide");
            section.AddComponentParameter(39, "For", (Expression<Func<string[]>>)(() => _mailAccount.ForwardingAddresses));
            // The Emails and EmailsChanged pair binds the whole array, and any update replaces
            // ForwardingAddresses with the array the list supplies.
            section.AddComponentParameter(40, "Emails", _mailAccount.ForwardingAddresses);
            section.AddComponentParameter(41, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailAccount.ForwardingAddresses = value));
            section.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
