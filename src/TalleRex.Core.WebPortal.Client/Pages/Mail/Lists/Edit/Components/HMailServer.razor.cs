/*
 * Renders the editing form for a mail list once one has been bound: a posting-mode dropdown and an
 * editable list of member addresses. Both controls write their changes straight into the bound
 * MailListUi object. Until BindMailList supplies that object, the component renders only a
 * spinner, so the caller must bind before the form appears.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    public class HMailServer: MailEditControlBase, IMailListEditControl
    {
        MailListUi _mailList;

        public async Task BindMailList(MailListUi mailList)
        {
            // This keeps the caller's object itself, so every edit made below lands on it.
            // StateHasChanged then queues a re-render that replaces the spinner with the form.
            _mailList = mailList;
            StateHasChanged();
            await Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailList == null)
            {
                // Sequence numbers 14 and 15 come after those the form uses, so the diff can tell
                // the spinner apart from the form components when binding swaps one for the other.
                builder.OpenComponent<Spinner>(14);
                builder.AddComponentParameter(15, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EnumDropdownSelector<PostingModeUi>>(3);
                content.AddComponentParameter(4, "Class", "styled-as-input");
                // Moderated and password-protected posting are left out of the choices, so only
                // the remaining modes can be picked here.
                content.AddComponentParameter(5, "ExcludeArray", new[] { PostingModeUi.ModeratorCanPost, PostingModeUi.PasswordProtectedPosting });
                content.AddComponentParameter(6, "Value", _mailList.PostingMode);
                content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(8, "\r\n    ");

            builder.OpenComponent<EmailsList>(9);
            builder.AddComponentParameter(10, "Class", "mail-form-field-wide");
            builder.AddComponentParameter(11, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
            builder.AddComponentParameter(12, "Emails", _mailList.Members);
            builder.AddComponentParameter(13, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
            builder.CloseComponent();
        }
    }
}
