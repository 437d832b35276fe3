/*
 * Renders an edit form for a mail account as a Blazor component whose render tree is built by
 * hand. Until `BindMailAccount` supplies an account, only a loading spinner is drawn. After that,
 * four localized sections (personal details, autoresponder, forwarding, signature) are built
 * through small helpers. Each input's change callback writes straight back into the bound
 * `MailAccountUi` object, so the caller's instance holds the edits.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Accounts.Edit.Components
{
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using Dto.Mail.Accounts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

    public class HMailServer43 : MailEditControlBase, IMailAccountEditControl
    {
        #region Properties

        private const string WideFieldClass = "mail-form-field-wide";
        private const string CheckFieldClass = "mail-form-field-wide mail-form-check";

        /// <summary>
        /// Stays null until `BindMailAccount` runs, and `BuildRenderTree` tests for null to choose
        /// between the spinner and the form.
        /// </summary>
        private MailAccountUi _mailAccount;

        #endregion

        #region Methods

        /// <summary>
        /// Keeps a reference to the caller's object rather than a copy, so every later edit lands
        /// on that same instance. It then returns an already completed task.
        /// </summary>
        public async Task BindMailAccount(MailAccountUi mailAccount)
        {
            _mailAccount = mailAccount;
            // Needed because setting a field alone does not re-render; without it the spinner
            // would stay until some other event triggered a render.
            StateHasChanged();
            await Task.CompletedTask;
        }

        public void SaveMailAccount(MailAccountUi mailAccount)
        {

        }

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Uses sequence numbers 4 and 5 so these frames stay distinct from the section regions
            // 0–3 at the same level.
            if (_mailAccount == null)
            {
                builder.OpenComponent<Spinner>(4);
                builder.AddComponentParameter(5, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            // Each editor reads its current value when rendered and gets a setter lambda that
            // assigns the edited value back to the same property.
            AddSection(builder, 0, "PersonalInformation", section =>
            {
                AddEditor(section, 0, null, () => _mailAccount.FirstName,
                    input => AddTextInput(input, _mailAccount.FirstName, value => _mailAccount.FirstName = value));
                AddEditor(section, 1, null, () => _mailAccount.LastName,
                    input => AddTextInput(input, _mailAccount.LastName, value => _mailAccount.LastName = value));
            });

            AddSection(builder, 1, "Autoresponder", section =>
            {
                AddCheckBox(section, 0, () => _mailAccount.ResponderEnabled, _mailAccount.ResponderEnabled,
                    value => _mailAccount.ResponderEnabled = value);
                AddEditor(section, 1, WideFieldClass, () => _mailAccount.ResponderSubject,
                    input => AddTextInput(input, _mailAccount.ResponderSubject, value => _mailAccount.ResponderSubject = value));
                AddEditor(section, 2, WideFieldClass, () => _mailAccount.ResponderMessage,
                    input => AddTextArea(input, 5, _mailAccount.ResponderMessage, value => _mailAccount.ResponderMessage = value));
            });

            AddSection(builder, 2, "MailForwarding", section =>
            {
                section.OpenComponent<EmailsList>(0);
                section.AddComponentParameter(1, "Class", WideFieldClass);
                // The cast makes the lambda an expression tree, since `AddComponentParameter`
                // takes an object and an untyped lambda cannot be passed there.
                section.AddComponentParameter(2, "For", (Expression<Func<string[]>>)(() => _mailAccount.ForwardingAddresses));
                section.AddComponentParameter(3, "Emails", _mailAccount.ForwardingAddresses);
                section.AddComponentParameter(4, "EmailsChanged",
                    EventCallback.Factory.Create<string[]>(this, value => _mailAccount.ForwardingAddresses = value));
                section.CloseComponent();

                // Sequence 5 follows the 0–4 already used by the forwarding-list frames inside
                // this same fragment.
                AddCheckBox(section, 5, () => _mailAccount.RetainLocalCopy, _mailAccount.RetainLocalCopy,
                    value => _mailAccount.RetainLocalCopy = value);
            });

            AddSection(builder, 3, "Signature", section =>
            {
                AddCheckBox(section, 0, () => _mailAccount.SignatureEnabled, _mailAccount.SignatureEnabled,
                    value => _mailAccount.SignatureEnabled = value);
                AddEditor(section, 1, WideFieldClass, () => _mailAccount.Signature,
                    input => AddTextArea(input, 7, _mailAccount.Signature, value => _mailAccount.Signature = value));
                AddEditor(section, 2, WideFieldClass, () => _mailAccount.SignatureHtml,
                    input => AddTextArea(input, 7, _mailAccount.SignatureHtml, value => _mailAccount.SignatureHtml = value));
            });
        }

        /// <summary>
        /// Wrapping each helper call in a region gives it its own sequence scope. The inner numbers
        /// 0–2 can then repeat across calls while the outer `sequence` tells the calls apart.
        /// </summary>
        private void AddSection(RenderTreeBuilder builder, int sequence, string titleKey, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MailFormSection>(0);
            // The section title is looked up by key through the localization helper, with this
            // component type passed as the type argument.
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<HMailServer43>(this, titleKey, null));
            builder.AddComponentParameter(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddEditor(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<string>> field, RenderFragment input)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            // Callers pass null for the personal-information fields, so no Class parameter is set
            // there and the editor keeps its own default.
            if (cssClass != null)
                builder.AddComponentParameter(1, "Class", cssClass);
            builder.AddComponentParameter(2, "For", field);
            builder.AddComponentParameter(3, "ChildContent", input);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens no region because it is only called inside an editor's child-content fragment,
        /// which renders with its own builder.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, string value, Action<string> setter)
        {
            builder.OpenComponent<TextInput<string>>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        }

        /// <summary>
        /// `rows` sets the visible height: 5 for the autoresponder message, 7 for both signature
        /// boxes.
        /// </summary>
        private void AddTextArea(RenderTreeBuilder builder, int rows, string value, Action<string> setter)
        {
            builder.OpenComponent<TextAreaInput>(0);
            builder.AddComponentParameter(1, "Rows", (int?)rows);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
            builder.CloseComponent();
        }

        /// <summary>
        /// The current value is passed separately from the field expression, and ticking the box
        /// invokes `setter` with the new bool.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setter)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "Class", CheckFieldClass);
            builder.AddComponentParameter(2, "For", field);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        #endregion
    }
}
#pragma warning restore 1591
