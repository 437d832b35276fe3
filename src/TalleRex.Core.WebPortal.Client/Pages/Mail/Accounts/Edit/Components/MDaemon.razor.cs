/*
 * Renders an edit form for one mail account with name fields, an autoresponder section and a
 * forwarding section that also has a keep-local-copy option. The owner hands the account in
 * through BindMailAccount, and until then the render shows only a labeled spinner. Every input is
 * two-way bound to a property of that same account object, so each change the user makes is
 * written straight onto it and the next render shows the new value. The render tree is built by
 * hand with fixed sequence numbers, which Blazor uses to match frames between renders.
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

public class MDaemon : MailEditControlBase, IMailAccountEditControl
{
    /// <summary>
    /// Null until BindMailAccount runs, and while it is null the render shows only the spinner. It
    /// holds the caller's own object, so field edits land on that object directly.
    /// </summary>
    private MailAccountUi _mailAccount;

    public async Task BindMailAccount(MailAccountUi mailAccount)
    {
        _mailAccount = mailAccount;

        // Storing the reference and requesting a render is what moves the form from its spinner
        // state to the editors. Nothing here awaits, so the returned task is already complete.
        StateHasChanged();

        await Task.CompletedTask;
    }

    public void SaveMailAccount(MailAccountUi mailAccount)
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The spinner frames use sequence numbers 54 and 55, outside the 0 to 53 used by the form,
        // so when the account arrives the diff sees new frames instead of reusing the spinner's
        // slots. Any field added to the form must keep its numbers unique in the same way.
        if (_mailAccount == null)
        {
            builder.OpenComponent<Spinner>(54);
            builder.AddComponentParameter(55, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        // The property goes in as an expression rather than a value, so the labeled wrapper can
        // tell which member it stands for. The actual value reaches the inner input through that
        // input's own Value parameter.
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => _mailAccount.FirstName));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(3);
            editor.AddComponentParameter(4, "Value", _mailAccount.FirstName);
            // The lambda reads _mailAccount when the user types, not when the tree is built, so it
            // writes to whichever account is bound at that moment. The next render then feeds the
            // new FirstName back in as Value.
            editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.FirstName = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        // Literal whitespace between the sibling components, matching the spacing of the markup
        // layout.
        builder.AddMarkupContent(6, "\r\n    ");

        builder.OpenComponent<EditorWithLabelFor<string>>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => _mailAccount.LastName));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(10);
            editor.AddComponentParameter(11, "Value", _mailAccount.LastName);
            editor.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.LastName = value));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n    ");

        builder.OpenComponent<MailFormSection>(14);
        // The section heading comes from the localization helper, keyed by this component type and
        // the resource name Autoresponder.
        builder.AddComponentParameter(15, "Title", this.Localize<MDaemon>("Autoresponder", null));
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(section =>
        {
            // The checkbox takes For as well as the Value and ValueChanged pair. The expression
            // names the member, while the pair carries the current state and the update.
            section.OpenComponent<CheckBoxFor<bool>>(17);
            section.AddComponentParameter(18, "Class", "mail-form-field-wide mail-form-check");
            section.AddComponentParameter(19, "For", (Expression<Func<bool>>)(() => _mailAccount.ResponderEnabled));
            section.AddComponentParameter(20, "Value", _mailAccount.ResponderEnabled);
            section.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailAccount.ResponderEnabled = value));
            section.CloseComponent();
            section.AddMarkupContent(22, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(23);
            section.AddComponentParameter(24, "Class", "mail-form-field-wide");
            section.AddComponentParameter(25, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderSubject));
            section.AddComponentParameter(26, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(27);
                editor.AddComponentParameter(28, "Value", _mailAccount.ResponderSubject);
                editor.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderSubject = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
            section.AddMarkupContent(30, "\r\n        ");

            section.OpenComponent<EditorWithLabelFor<string>>(31);
            section.AddComponentParameter(32, "Class", "mail-form-field-wide");
            section.AddComponentParameter(33, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderMessage));
            section.AddComponentParameter(34, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(35);
                // Passed as a nullable int, giving the reply message box five visible rows.
                editor.AddComponentParameter(36, "Rows", (int?)5);
                editor.AddComponentParameter(37, "Value", _mailAccount.ResponderMessage);
                editor.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderMessage = value));
                editor.CloseComponent();
            }));
            section.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(39, "\r\n    ");

        builder.OpenComponent<MailFormSection>(40);
        builder.AddComponentParameter(41, "Title", this.Localize<MDaemon>("MailForwarding", null));
        builder.AddComponentParameter(42, "ChildContent", (RenderFragment)(section =>
        {
            section.OpenComponent<EmailsList>(43);
            section.AddComponentParameter(44, "Class", "mail-form-field-wide");
            section.AddComponentParameter(45, "For", (Expression<Func<string[]>>)(() => _mailAccount.ForwardingAddresses));
            // The list receives the current array, and its callback stores whatever array the list
            // reports back, replacing the property as a whole.
            section.AddComponentParameter(46, "Emails", _mailAccount.ForwardingAddresses);
            section.AddComponentParameter(47, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailAccount.ForwardingAddresses = value));
            section.CloseComponent();
            section.AddMarkupContent(48, "\r\n        ");

            // RetainLocalCopy sits in the forwarding section after the address list and uses the
            // same wide checkbox styling as the autoresponder toggle.
            section.OpenComponent<CheckBoxFor<bool>>(49);
            section.AddComponentParameter(50, "Class", "mail-form-field-wide mail-form-check");
            section.AddComponentParameter(51, "For", (Expression<Func<bool>>)(() => _mailAccount.RetainLocalCopy));
            section.AddComponentParameter(52, "Value", _mailAccount.RetainLocalCopy);
            section.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailAccount.RetainLocalCopy = value));
            section.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
