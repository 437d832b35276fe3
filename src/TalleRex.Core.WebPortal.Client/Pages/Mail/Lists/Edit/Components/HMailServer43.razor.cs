/*
 * Renders the editing form for a bound mail list: a posting-mode dropdown, a moderator address
 * field shown only in moderated mode, the member address list, and a security section with an SMTP
 * authentication checkbox. Every input writes straight back into the MailListUi object given to
 * BindMailList. Each change callback targets this component, so a change re-renders it, and that
 * is how the moderator field appears or disappears as the mode changes. Before binding, only a
 * spinner renders.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    public class HMailServer43: MailEditControlBase, IMailListEditControl
    {
        MailListUi _mailList;

        public async Task BindMailList(MailListUi mailList)
        {
            // This stores the caller's object itself, so edits made through the form reach the
            // caller with no copying back. StateHasChanged then swaps the spinner for the form.
            _mailList = mailList;
            StateHasChanged();
            await Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailList == null)
            {
                builder.OpenComponent<Spinner>(28);
                builder.AddComponentParameter(29, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EnumDropdownSelector<PostingModeUi>>(3);
                content.AddComponentParameter(4, "Class", "styled-as-input");
                // Only password-protected posting is hidden, so ModeratorCanPost stays selectable
                // and drives the conditional field below.
                content.AddComponentParameter(5, "ExcludeArray", new[] { PostingModeUi.PasswordProtectedPosting });
                content.AddComponentParameter(6, "Value", _mailList.PostingMode);
                // The callback is created with this component as its receiver, so picking a mode
                // re-renders the form and checks the moderator condition again.
                content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // Leaving moderated mode only hides the address input, and ModeratorAddress keeps
            // whatever was typed because nothing here clears it. The block's sequence numbers 8 to
            // 13 are fixed, so the member list at 14 keeps its identity whether or not this block
            // renders.
            if (_mailList.PostingMode == PostingModeUi.ModeratorCanPost)
            {
                builder.OpenComponent<EditorWithLabelFor<string>>(8);
                builder.AddComponentParameter(9, "For", (Expression<Func<string>>)(() => _mailList.ModeratorAddress));
                builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<TextInput<string>>(11);
                    content.AddComponentParameter(12, "Value", _mailList.ModeratorAddress);
                    content.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.ModeratorAddress = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<EmailsList>(14);
            builder.AddComponentParameter(15, "Class", "mail-form-field-wide");
            builder.AddComponentParameter(16, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
            builder.AddComponentParameter(17, "Emails", _mailList.Members);
            builder.AddComponentParameter(18, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
            builder.CloseComponent();

            builder.AddMarkupContent(19, "\r\n    ");

            builder.OpenComponent<MailFormSection>(20);
            // The section heading is looked up through LocalizationHelper under the key Security
            // rather than shown as a literal string.
            builder.AddComponentParameter(21, "Title", LocalizationHelper.Localize(this, "Security", null));
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CheckBoxFor<bool>>(23);
                content.AddComponentParameter(24, "Class", "mail-form-field-wide mail-form-check");
                content.AddComponentParameter(25, "For", (Expression<Func<bool>>)(() => _mailList.RequireSmtpAuthentication));
                content.AddComponentParameter(26, "Value", _mailList.RequireSmtpAuthentication);
                content.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.RequireSmtpAuthentication = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
