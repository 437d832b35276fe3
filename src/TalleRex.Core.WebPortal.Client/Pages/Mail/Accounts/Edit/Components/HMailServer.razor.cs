/*
 * Shows a spinner until a mail account is bound, then renders an autoresponder section and a mail
 * forwarding section for editing that account. BindMailAccount saves the MailAccountUi reference
 * and asks for a render; BuildRenderTree reads it to build the checkbox, subject input, message
 * text area and forwarding address list. The change callback of each control writes the new value
 * straight into the same object, so the bound account already holds the edits when SaveMailAccount
 * is called. Until BindMailAccount runs, only the spinner is rendered.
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

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components
{
    public class HMailServer : MailEditControlBase, IMailAccountEditControl
    {
        /// <summary>
        /// A null value here selects the spinner branch in BuildRenderTree; once set, the lambdas
        /// that build the child content read it on every render.
        /// </summary>
        private MailAccountUi? _mailAccount;

        public async Task BindMailAccount(MailAccountUi mailAccount)
        {
            _mailAccount = mailAccount;
            // Without this render request, the component would keep showing the spinner after the
            // account is assigned.
            StateHasChanged();

            // Has no real asynchronous work; the task returned has already completed.
            await Task.CompletedTask;
        }

        /// <summary>
        /// No body is needed here because the ValueChanged callbacks keep the bound account up to
        /// date as edits happen.
        /// </summary>
        public void SaveMailAccount(MailAccountUi mailAccount)
        {
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 33 belong to the form and 34 to 35 to the spinner, so Blazor's
            // diff sees the two branches as separate content.
            if (_mailAccount != null)
            {
                builder.OpenComponent<MailFormSection>(0);
                builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Autoresponder", null));
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(section =>
                {
                    section.OpenComponent<CheckBoxFor<bool>>(3);
                    section.AddComponentParameter(4, "Class", "mail-form-field-wide mail-form-check");
                    // Passing an expression tree instead of a value lets the control inspect the
                    // bound member; binding itself comes from the Value and ValueChanged
                    // parameters.
                    section.AddComponentParameter(5, "For", (Expression<Func<bool>>)(() => _mailAccount.ResponderEnabled));
                    section.AddComponentParameter(6, "Value", _mailAccount.ResponderEnabled);
                    // With this component as the callback receiver, Blazor dispatches the event
                    // through it before the lambda stores the new flag on the account.
                    section.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailAccount.ResponderEnabled = value));
                    section.CloseComponent();
                    section.AddMarkupContent(8, "\r\n        ");

                    section.OpenComponent<EditorWithLabelFor<string>>(9);
                    section.AddComponentParameter(10, "Class", "mail-form-field-wide");
                    section.AddComponentParameter(11, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderSubject));
                    section.AddComponentParameter(12, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(13);
                        editor.AddComponentParameter(14, "Value", _mailAccount.ResponderSubject);
                        editor.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderSubject = value));
                        editor.CloseComponent();
                    }));
                    section.CloseComponent();
                    section.AddMarkupContent(16, "\r\n        ");

                    section.OpenComponent<EditorWithLabelFor<string>>(17);
                    section.AddComponentParameter(18, "Class", "mail-form-field-wide");
                    section.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => _mailAccount.ResponderMessage));
                    section.AddComponentParameter(20, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextAreaInput>(21);
                        // The text area for the autoresponder message is given a height of five
                        // rows.
                        editor.AddComponentParameter(22, "Rows", (int?)5);
                        editor.AddComponentParameter(23, "Value", _mailAccount.ResponderMessage);
                        editor.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailAccount.ResponderMessage = value));
                        editor.CloseComponent();
                    }));
                    section.CloseComponent();
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(25, "\r\n    ");

                builder.OpenComponent<MailFormSection>(26);
                builder.AddComponentParameter(27, "Title", LocalizationHelper.Localize(this, "MailForwarding", null));
                builder.AddAttribute(28, "ChildContent", (RenderFragment)(section =>
                {
                    section.OpenComponent<EmailsList>(29);
                    section.AddComponentParameter(30, "Class", "mail-form-field-wide");
                    section.AddComponentParameter(31, "For", (Expression<Func<string[]>>)(() => _mailAccount.ForwardingAddresses));
                    section.AddComponentParameter(32, "Emails", _mailAccount.ForwardingAddresses);
                    // The callback assigns whatever array EmailsList reports to
                    // ForwardingAddresses on the bound account.
                    section.AddComponentParameter(33, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailAccount.ForwardingAddresses = value));
                    section.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // Shown only while no account is bound.
                builder.OpenComponent<Spinner>(34);
                builder.AddComponentParameter(35, "DisplayLabel", true);
                builder.CloseComponent();
            }
        }
    }
}
