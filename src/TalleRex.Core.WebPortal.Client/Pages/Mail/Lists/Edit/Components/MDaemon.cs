/*
 * A Blazor edit form for a mail list's settings, built by hand in code rather than from markup. It
 * shows a spinner until BindMailList supplies a MailListUi, then renders labelled editors for
 * reply-to mode, posting mode, moderator address, the moderated flag, the password and the member
 * addresses. Each editor reads its value from that one shared object, and its change callback
 * writes straight back into it. The caller therefore sees every edit in the object it passed in,
 * with no separate save step in this component.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    public class MDaemon : MailEditControlBase, IMailListEditControl
    {
        /// <summary>
        /// Stays null until BindMailList runs, and null is what selects the spinner branch. Once
        /// set, it is the caller's own instance: the member assignments in the callbacks only
        /// compile against a reference type.
        /// </summary>
        private MailListUi? _mailList;

        /// <summary>
        /// StateHasChanged queues a re-render so the form replaces the spinner. The awaited
        /// completed task only gives the method its async Task shape and does no work.
        /// </summary>
        public async Task BindMailList(MailListUi mailList)
        {
            _mailList = mailList;
            StateHasChanged();
            await Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers from here to the end are fixed literals, each used once. The
            // renderer relies on them to match old and new frames when diffing, so keep new
            // numbers unique and constant rather than computed.
            if (_mailList == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.AddComponentParameter(1, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<EditorWithLabelFor<ReplyToUi?>>(2);
            // This For expression and the selector's Value and ValueChanged all target
            // ReplyToMode. The label wrapper and the dropdown therefore describe the same
            // property.
            builder.AddComponentParameter(3, "For", (Expression<Func<ReplyToUi?>>)(() => _mailList.ReplyToMode));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EnumDropdownSelector<ReplyToUi>>(5);
                content.AddComponentParameter(6, "Class", "styled-as-input");
                // Author is not offered as a choice in the dropdown.
                content.AddComponentParameter(7, "ExcludeArray", new[] { ReplyToUi.Author });
                content.AddComponentParameter(8, "Value", _mailList.ReplyToMode);
                content.AddComponentParameter(9, "ValueChanged",
                    EventCallback.Factory.Create<ReplyToUi?>(this, (ReplyToUi? __value) => _mailList.ReplyToMode = __value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(10);
            builder.AddComponentParameter(11, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EnumDropdownSelector<PostingModeUi>>(13);
                content.AddComponentParameter(14, "Class", "styled-as-input");
                // LocalMembersOnlyNonDelivery is not offered as a choice in the dropdown.
                content.AddComponentParameter(15, "ExcludeArray", new[] { PostingModeUi.LocalMembersOnlyNonDelivery });
                content.AddComponentParameter(16, "Value", _mailList.PostingMode);
                content.AddComponentParameter(17, "ValueChanged",
                    EventCallback.Factory.Create<PostingModeUi?>(this, (PostingModeUi? __value) => _mailList.PostingMode = __value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(18);
            builder.AddComponentParameter(19, "For", (Expression<Func<string>>)(() => _mailList.ModeratorAddress));
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(21);
                content.AddComponentParameter(22, "Value", _mailList.ModeratorAddress);
                content.AddComponentParameter(23, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (string __value) => _mailList.ModeratorAddress = __value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CheckBoxFor<bool>>(24);
            builder.AddComponentParameter(25, "Class", "mail-form-check-aside");
            builder.AddComponentParameter(26, "For", (Expression<Func<bool>>)(() => _mailList.Moderated));
            builder.AddComponentParameter(27, "Checked", _mailList.Moderated);
            builder.AddComponentParameter(28, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, (bool __value) => _mailList.Moderated = __value));
            builder.CloseComponent();

            builder.OpenComponent<SecretInputFor>(29);
            // The use-existing option appears only when Id is positive. For example, Id 0 hides it
            // and Id 12 shows it.
            builder.AddComponentParameter(30, "ShowUseExisting", _mailList.Id > 0);
            builder.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => _mailList.Password));
            builder.AddComponentParameter(32, "Value", _mailList.Password);
            builder.AddComponentParameter(33, "ValueChanged",
                EventCallback.Factory.Create<string>(this, (string __value) => _mailList.Password = __value));
            // UseExistingPassword is bound separately from Password, so the flag and the typed
            // text are written back to different properties.
            builder.AddComponentParameter(34, "UseExisting", _mailList.UseExistingPassword);
            builder.AddComponentParameter(35, "UseExistingChanged",
                EventCallback.Factory.Create<bool>(this, (bool __value) => _mailList.UseExistingPassword = __value));
            builder.CloseComponent();

            builder.OpenComponent<EmailsList>(36);
            builder.AddComponentParameter(37, "Class", "mail-form-field-wide");
            builder.AddComponentParameter(38, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
            builder.AddComponentParameter(39, "Emails", _mailList.Members);
            // EmailsList hands back a complete array, which replaces Members as a whole instead of
            // editing individual entries.
            builder.AddComponentParameter(40, "EmailsChanged",
                EventCallback.Factory.Create<string[]>(this, (string[] __value) => _mailList.Members = __value));
            builder.CloseComponent();
        }
    }
}
