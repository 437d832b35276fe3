/*
 * Renders the settings form for one mail list once a list object has been handed in, and a loading
 * spinner until then. BindMailList stores the object and asks for a re-render. BuildRenderTree
 * then lays out one editor per field. Each editor reads its current value from the stored object
 * and writes edits straight back into it through a ValueChanged callback. Nothing in this
 * component saves the edits.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

public class Merak : MailEditControlBase, IMailListEditControl
{
    /// <summary>
    /// Stays null until BindMailList runs. The render tree checks it to choose between the form and
    /// the spinner. The lambdas below read the field when they run, not when they are built, so
    /// they always see the object bound at that moment.
    /// </summary>
    private MailListUi _mailList;
    
    /// <summary>
    /// Completes synchronously. It does no loading of its own and only swaps the bound object and
    /// schedules a render. Calling it again with a different object switches the form to that
    /// object. Passing null brings the spinner back.
    /// </summary>
    public async Task BindMailList(MailListUi mailList)
    {
        _mailList = mailList;
        // Needed because assigning a private field does not trigger a render. Without it, the
        // spinner stays on screen until some other event re-renders the component.
        StateHasChanged();
        // Only there so the async method has something to await. The returned task is already
        // complete.
        await Task.CompletedTask;
    }

    /// <summary>
    /// The integer arguments are the framework's sequence numbers used when diffing renders. They
    /// must stay fixed literals in source order, including inside the nested fragments. Renumbering
    /// or reusing one changes how old and new trees are matched.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The null check is the only guard. Every parameter inside dereferences _mailList, so this
        // branch must not be entered before a list is bound.
        if (_mailList is not null)
        {
            __builder.OpenComponent<EditorWithLabelFor<string>>(0);
            __builder.AddComponentParameter(1, "Class", "mail-form-field-wide");
            // Passed as an expression rather than a value, so the wrapper can identify which
            // property of the bound object it labels, not just its current text.
            __builder.AddComponentParameter(2, "For", (Expression<Func<string>>)(() => _mailList.Description));
            // This fragment runs later, with the builder the wrapper supplies. Its sequence
            // numbers continue the outer count (4 to 7) instead of restarting.
            __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<TextAreaInput>(4);
                builder.AddComponentParameter(5, "Rows", (int?)3);
                builder.AddComponentParameter(6, "Value", _mailList.Description);
                // Passing this as the receiver ties the callback to this component. The lambda
                // writes the typed value directly onto the bound object.
                builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Description = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(8, "\r\n    ");

            // The label and the bound property use the nullable enum, while the dropdown is typed
            // on the plain enum. So Value and ValueChanged carry a nullable value and a null
            // ReplyToMode reaches the dropdown as is.
            __builder.OpenComponent<EditorWithLabelFor<ReplyToUi?>>(9);
            __builder.AddComponentParameter(10, "For", (Expression<Func<ReplyToUi?>>)(() => _mailList.ReplyToMode));
            __builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<EnumDropdownSelector<ReplyToUi>>(12);
                builder.AddComponentParameter(13, "Class", "styled-as-input");
                builder.AddComponentParameter(14, "Value", _mailList.ReplyToMode);
                builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<ReplyToUi?>(this, value => _mailList.ReplyToMode = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(16, "\r\n    ");

            __builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(17);
            __builder.AddComponentParameter(18, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
            __builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<EnumDropdownSelector<PostingModeUi>>(20);
                builder.AddComponentParameter(21, "Class", "styled-as-input");
                // Moderated and SubscriptionRequest are handed over as ExcludeArray. Every other
                // PostingModeUi value is passed through, including any value the bound object
                // already holds.
                builder.AddComponentParameter(22, "ExcludeArray", new[] { PostingModeUi.Moderated, PostingModeUi.SubscriptionRequest });
                builder.AddComponentParameter(23, "Value", _mailList.PostingMode);
                builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(25, "\r\n    ");

            __builder.OpenComponent<EditorWithLabelFor<PasswordProtectionUi?>>(26);
            __builder.AddComponentParameter(27, "For", (Expression<Func<PasswordProtectionUi?>>)(() => _mailList.PasswordProtection));
            __builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<EnumDropdownSelector<PasswordProtectionUi>>(29);
                builder.AddComponentParameter(30, "Class", "styled-as-input");
                builder.AddComponentParameter(31, "Value", _mailList.PasswordProtection);
                builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<PasswordProtectionUi?>(this, value => _mailList.PasswordProtection = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(33, "\r\n    ");

            __builder.OpenComponent<SecretInputFor>(34);
            // Example: a list with Id 12 passes true, while an Id of 0 or below passes false. So
            // this flag depends only on Id, not on whether Password is empty.
            __builder.AddComponentParameter(35, "ShowUseExisting", _mailList.Id > 0);
            __builder.AddComponentParameter(36, "For", (Expression<Func<string>>)(() => _mailList.Password));
            __builder.AddComponentParameter(37, "Value", _mailList.Password);
            __builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Password = value));
            // UseExisting and Password are bound as two independent pairs. The component can
            // change either one, and each change lands on its own property.
            __builder.AddComponentParameter(39, "UseExisting", _mailList.UseExistingPassword);
            __builder.AddComponentParameter(40, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.UseExistingPassword = value));
            __builder.CloseComponent();
            __builder.AddMarkupContent(41, "\r\n    ");

            __builder.OpenComponent<EditorWithLabelFor<string>>(42);
            __builder.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => _mailList.ModeratorAddress));
            __builder.AddComponentParameter(44, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<TextInput<string>>(45);
                builder.AddComponentParameter(46, "Value", _mailList.ModeratorAddress);
                builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.ModeratorAddress = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(48, "\r\n    ");

            // Unlike the text and number fields, the check boxes take For and Value directly, with
            // no labelled wrapper or child content.
            __builder.OpenComponent<CheckBoxFor<bool>>(49);
            __builder.AddComponentParameter(50, "Class", "mail-form-check-aside");
            __builder.AddComponentParameter(51, "For", (Expression<Func<bool>>)(() => _mailList.Moderated));
            __builder.AddComponentParameter(52, "Value", _mailList.Moderated);
            __builder.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.Moderated = value));
            __builder.CloseComponent();
            __builder.AddMarkupContent(54, "\r\n    ");

            // NumberInput is typed on int to match the property, so the callback receives an int
            // and assigns it unchanged. The enabling check box below is a separate bool that this
            // component never compares with the number.
            __builder.OpenComponent<EditorWithLabelFor<int>>(55);
            __builder.AddComponentParameter(56, "For", (Expression<Func<int>>)(() => _mailList.MaxMessageSize));
            __builder.AddComponentParameter(57, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<NumberInput<int>>(58);
                builder.AddComponentParameter(59, "Value", _mailList.MaxMessageSize);
                builder.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _mailList.MaxMessageSize = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(61, "\r\n    ");

            __builder.OpenComponent<CheckBoxFor<bool>>(62);
            __builder.AddComponentParameter(63, "Class", "mail-form-check-aside");
            __builder.AddComponentParameter(64, "For", (Expression<Func<bool>>)(() => _mailList.MaxMessageSizeEnabled));
            __builder.AddComponentParameter(65, "Value", _mailList.MaxMessageSizeEnabled);
            __builder.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.MaxMessageSizeEnabled = value));
            __builder.CloseComponent();
            __builder.AddMarkupContent(67, "\r\n    ");

            __builder.OpenComponent<EditorWithLabelFor<int>>(68);
            __builder.AddComponentParameter(69, "For", (Expression<Func<int>>)(() => _mailList.MaxRecipientsPerMessage));
            __builder.AddComponentParameter(70, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<NumberInput<int>>(71);
                builder.AddComponentParameter(72, "Value", _mailList.MaxRecipientsPerMessage);
                builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _mailList.MaxRecipientsPerMessage = value));
                builder.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(74, "\r\n    ");

            // The whole string array is replaced on each change. The callback assigns whatever
            // array EmailsList returns, rather than editing the existing one in place.
            __builder.OpenComponent<EmailsList>(75);
            __builder.AddComponentParameter(76, "Class", "mail-form-field-wide");
            __builder.AddComponentParameter(77, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
            __builder.AddComponentParameter(78, "Emails", _mailList.Members);
            __builder.AddComponentParameter(79, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
            __builder.CloseComponent();
        }
        else
        {
            // Shown whenever no list is bound: on the first render before BindMailList is called,
            // or after it was called with null.
            __builder.OpenComponent<Spinner>(80);
            __builder.AddComponentParameter(81, "DisplayLabel", true);
            __builder.CloseComponent();
        }
    }
}
