/*
 * Renders the edit form for a mail list by hand with RenderTreeBuilder instead of Razor markup. A
 * caller must first pass a MailListUi to BindMailList, which keeps that instance, loads the
 * package's mail accounts as moderator choices and asks for a render; until then the component
 * renders nothing. Each field's change callback writes straight into the bound MailListUi, so the
 * caller's object holds the edits and nothing is copied back.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

public class SmarterMail : MailEditControlBase, IMailListEditControl
{
    /// <summary>
    /// Null until BindMailList succeeds. It is a shared reference that every input callback below
    /// edits in place.
    /// </summary>
    private MailListUi _mailList;
    /// <summary>
    /// Starts empty so the moderator dropdown has a non-null item list before any accounts are
    /// loaded.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<string>> _moderators = [];

    [Inject]
    protected IMailController MailController { get; set; }

    public async Task BindMailList(MailListUi mailList)
    {
        // A null list is ignored: the earlier binding and moderator list stay, and no accounts are
        // fetched.
        if (mailList == null)
        {
            return;
        }

        _mailList = mailList;
        // Each account becomes one dropdown item built from its NameWithDomain. The first
        // constructor argument takes the name as it is, while the second falls back to an empty
        // string when the name is null.
        var moderators = (await MailController.GetMailAccounts(mailList.PackageId, true))
            .Select(x => new DropdownSelectorItem<string>(x.PrincipalName.NameWithDomain, x.PrincipalName.NameWithDomain ?? string.Empty))
            .ToList();

        // For a saved list (Id above zero), only accounts in the list's own domain are kept. For
        // example, an account in another domain of the same package is dropped, while a new list
        // with Id 0 offers every account in the package.
        if (mailList.Id > 0)
        {
            moderators = moderators.Where(x => MailHelper.GetDomainName(x.Key) == mailList.PrincipalName.Domain).ToList();
        }

        _moderators = moderators.ToArray();
        // BindMailList is not one of this component's lifecycle or event methods, so Blazor does
        // not re-render after it. This explicit request is what makes the form appear with the
        // loaded moderators.
        StateHasChanged();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Maps the checkbox's boolean to the two ReplyToUi values: checked gives RepliesToList and
    /// unchecked gives RepliesToSender. Does nothing before a list is bound.
    /// </summary>
    private void ReplyToModeChanged(bool replyToList)
    {
        if (_mailList != null)
        {
            _mailList.ReplyToMode = replyToList ? ReplyToUi.RepliesToList : ReplyToUi.RepliesToSender;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals that rise through the method and carry on inside the
    /// nested ChildContent fragments. Blazor's diffing matches nodes by these numbers, so they must
    /// stay constant per call site and must not be computed; the gaps between blocks have no
    /// effect.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_mailList == null)
        {
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "Class", "mail-form-field-wide");
        // The wrapper receives an expression that points at the property rather than its value,
        // and the actual input is passed to it as ChildContent.
        builder.AddComponentParameter(2, "For", (Expression<Func<string>>)(() => _mailList.Description));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextAreaInput>(4);
            content.AddComponentParameter(5, "Rows", (int?)3);
            content.AddComponentParameter(6, "Value", _mailList.Description);
            content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Description = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(9);
        builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _mailList.ModeratorAddress));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<string>>(12);
            // The CSS class is worked out by InputClass from the same property expression used for
            // the wrapper.
            content.AddComponentParameter(13, "Class", this.InputClass(() => _mailList.ModeratorAddress));
            // These are the items prepared in BindMailList, already narrowed by domain for saved
            // lists.
            content.AddComponentParameter(14, "Items", _moderators);
            content.AddComponentParameter(15, "ShowSearch", true);
            content.AddComponentParameter(16, "DefaultLabel", this.Localize("ChooseModerator"));
            content.AddComponentParameter(17, "SelectedValue", _mailList.ModeratorAddress);
            content.AddComponentParameter(18, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.ModeratorAddress = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(20);
        builder.AddComponentParameter(21, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EnumDropdownSelector<PostingModeUi>>(23);
            content.AddComponentParameter(24, "Class", "styled-as-input");
            // ModeratorCanPost is removed from the posting-mode choices this form offers.
            content.AddComponentParameter(25, "ExcludeArray", new[] { PostingModeUi.ModeratorCanPost });
            content.AddComponentParameter(26, "Value", _mailList.PostingMode);
            // The property is nullable, so the callback can store null as well as an enum value.
            content.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SecretInputFor>(29);
        // The use-existing-password option is offered only for a saved list, which is the same Id
        // test used to filter moderators.
        builder.AddComponentParameter(30, "ShowUseExisting", _mailList.Id > 0);
        builder.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => _mailList.Password));
        builder.AddComponentParameter(32, "Value", _mailList.Password);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Password = value));
        builder.AddComponentParameter(34, "UseExisting", _mailList.UseExistingPassword);
        // Password and UseExistingPassword are two separate properties, each updated by its own
        // callback.
        builder.AddComponentParameter(35, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.UseExistingPassword = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(37);
        builder.AddComponentParameter(38, "Class", "mail-form-check-aside");
        builder.AddComponentParameter(39, "For", (Expression<Func<bool>>)(() => _mailList.RequirePassword));
        builder.AddComponentParameter(40, "Value", _mailList.RequirePassword);
        builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.RequirePassword = value));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(43);
        builder.AddComponentParameter(44, "For", (Expression<Func<string>>)(() => _mailList.SubjectPrefix));
        builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(46);
            content.AddComponentParameter(47, "Value", _mailList.SubjectPrefix);
            content.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.SubjectPrefix = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(50);
        builder.AddComponentParameter(51, "Class", "mail-form-check-aside");
        builder.AddComponentParameter(52, "For", (Expression<Func<bool>>)(() => _mailList.EnableSubjectPrefix));
        builder.AddComponentParameter(53, "Value", _mailList.EnableSubjectPrefix);
        builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.EnableSubjectPrefix = value));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int>>(56);
        builder.AddComponentParameter(57, "For", (Expression<Func<int>>)(() => _mailList.MaxMessageSize));
        builder.AddComponentParameter(58, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(59);
            // Sets the upper limit to the largest int, and no lower limit is passed here.
            content.AddComponentParameter(60, "Max", int.MaxValue);
            content.AddComponentParameter(61, "Value", _mailList.MaxMessageSize);
            content.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _mailList.MaxMessageSize = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int>>(64);
        builder.AddComponentParameter(65, "For", (Expression<Func<int>>)(() => _mailList.MaxRecipientsPerMessage));
        builder.AddComponentParameter(66, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(67);
            content.AddComponentParameter(68, "Max", int.MaxValue);
            content.AddComponentParameter(69, "Value", _mailList.MaxRecipientsPerMessage);
            content.AddComponentParameter(70, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _mailList.MaxRecipientsPerMessage = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // This checkbox has no EditorWithLabelFor wrapper, so a plain div supplies the form-group
        // layout classes. Its label comes from localization instead of a For expression.
        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "form-group mail-form-field-wide mail-form-check");
        builder.OpenComponent<CheckBox>(74);
        builder.AddComponentParameter(75, "Label", this.Localize("ReplyToList"));
        // The checked state is derived rather than stored: only RepliesToList shows as checked,
        // and any other ReplyToMode value shows as unchecked.
        builder.AddComponentParameter(76, "Checked", _mailList.ReplyToMode == ReplyToUi.RepliesToList);
        // Changes go through ReplyToModeChanged, which turns the boolean back into a ReplyToUi
        // value.
        builder.AddComponentParameter(77, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ReplyToModeChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<EmailsList>(79);
        builder.AddComponentParameter(80, "Class", "mail-form-field-wide");
        builder.AddComponentParameter(81, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
        builder.AddComponentParameter(82, "Emails", _mailList.Members);
        // The members array is replaced as a whole with whatever array the EmailsList component
        // reports.
        builder.AddComponentParameter(83, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
        builder.CloseComponent();
    }
}
