/*
 * Renders a Blazor form for editing one mail list's settings, building the render tree by hand
 * instead of from markup. A caller must run BindMailList first: it stores the list, loads the
 * package's mail accounts and builds the moderator and address option lists, then requests a
 * render, and until then BuildRenderTree outputs nothing. The controls read their current values
 * from the bound list and write changes straight back into that same object through EventCallback
 * lambdas. Small helpers wrap each control in a labelled editor and use fixed offsets from a base
 * sequence number, so top-level parts are spaced ten apart.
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
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components;

public class SmarterMail60 : MailEditControlBase, IMailListEditControl
{
    /// <summary>
    /// The list being edited, null until BindMailList receives a non-null list; every control
    /// mutates this instance in place rather than a copy.
    /// </summary>
    private MailListUi? _mailList;

    [Inject]
    protected IMailController MailController { get; set; } = default!;

    /// <summary>
    /// Option lists start empty and are replaced wholesale on each BindMailList call, so the
    /// dropdowns reflect the accounts as they were at bind time.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<string>> _moderators = Array.Empty<DropdownSelectorItem<string>>();
    private IReadOnlyList<DropdownSelectorItem<string>> _listToAddressOptions = Array.Empty<DropdownSelectorItem<string>>();
    private IReadOnlyList<DropdownSelectorItem<string>> _listFromAddressOptions = Array.Empty<DropdownSelectorItem<string>>();
    private IReadOnlyList<DropdownSelectorItem<string>> _listReplyToAddressOptions = Array.Empty<DropdownSelectorItem<string>>();

    public async Task BindMailList(MailListUi mailList)
    {
        // A null list is ignored: earlier state and options stay as they were and no render is
        // requested.
        if (mailList == null)
        {
            return;
        }

        this._mailList = mailList;

        // Each account becomes an item whose key is its full name with domain; the label falls
        // back to an empty string when that name is null.
        var moderators = (await MailController.GetMailAccounts(mailList.PackageId, true))
            .Select(x => new DropdownSelectorItem<string>(x.PrincipalName.NameWithDomain, x.PrincipalName.NameWithDomain ?? string.Empty))
            .ToList();
        // Only an existing list (Id above zero) restricts moderators to accounts on the list's own
        // domain, so an account on another domain is dropped, while a new list offers every
        // account of the package.
        if (mailList.Id > 0)
        {
            moderators = moderators
                .Where(x => MailHelper.GetDomainName(x.Key) == mailList.PrincipalName.Domain)
                .ToList();
        }

        _moderators = [.. moderators];
        // To options hold every address option except SubscriberAddress, keyed by the upper-cased
        // enum name with a localized label, followed by the moderator accounts, so a stored value
        // is either such a name or an account address.
        _listToAddressOptions = [.. Enum.GetValues<MailListAddressOptions>()
            .Where(x => x != MailListAddressOptions.SubscriberAddress)
            .Select(x => new DropdownSelectorItem<string>(x.ToString().ToUpperInvariant(), LocalizationHelper.Localize(x)))
            .Concat(moderators)];
        // From options keep only ListAddress and SubscriberAddress ahead of the same moderator
        // accounts.
        _listFromAddressOptions = [.. Enum.GetValues<MailListAddressOptions>()
            .Where(x => x == MailListAddressOptions.ListAddress || x == MailListAddressOptions.SubscriberAddress)
            .Select(x => new DropdownSelectorItem<string>(x.ToString().ToUpperInvariant(), LocalizationHelper.Localize(x)))
            .Concat(moderators)];
        // Reply-To offers the same choices as From, held in its own list.
        _listReplyToAddressOptions = [.. _listFromAddressOptions];

        // Requests a render so the form appears with the new list and options.
        StateHasChanged();

        await Task.CompletedTask;
    }

    /// <summary>
    /// Maps the reply-to checkbox onto the enum: checked gives RepliesToList, unchecked gives
    /// RepliesToSender; does nothing if no list is bound.
    /// </summary>
    private void ReplyToModeChanged(bool replyToList)
    {
        if (_mailList is not null)
        {
            _mailList.ReplyToMode = replyToList ? ReplyToUi.RepliesToList : ReplyToUi.RepliesToSender;
        }
    }

    /// <summary>
    /// Top-level sequence numbers step by ten because the helpers use up to four numbers after the
    /// base; child fragments get their own builder and restart at zero.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_mailList is null)
        {
            return;
        }

        AddEditor(builder, 0, "mail-form-field-wide", () => _mailList.Description, editor =>
        {
            editor.OpenComponent<TextAreaInput>(0);
            editor.AddComponentParameter(1, "Rows", (int?)3);
            editor.AddComponentParameter(2, "Value", _mailList.Description);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Description = value));
            editor.CloseComponent();
        });

        // Moderator picker is searchable and its CSS class comes from InputClass for the
        // ModeratorAddress field.
        AddEditor(builder, 10, null, () => _mailList.ModeratorAddress, editor =>
        {
            editor.OpenComponent<DropdownSelector<string>>(0);
            editor.AddComponentParameter(1, "Class", InputClass(() => _mailList.ModeratorAddress));
            editor.AddComponentParameter(2, "Items", _moderators);
            editor.AddComponentParameter(3, "ShowSearch", true);
            editor.AddComponentParameter(4, "DefaultLabel", LocalizationHelper.Localize(this, "ChooseModerator"));
            editor.AddComponentParameter(5, "SelectedValue", _mailList.ModeratorAddress);
            editor.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.ModeratorAddress = value));
            editor.CloseComponent();
        });

        AddEditor(builder, 20, null, () => _mailList.PostingMode, editor =>
        {
            editor.OpenComponent<EnumDropdownSelector<PostingModeUi>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            // ModeratorCanPost is removed from the choices, so it cannot be picked here.
            editor.AddComponentParameter(2, "ExcludeArray", new PostingModeUi[] { PostingModeUi.ModeratorCanPost });
            editor.AddComponentParameter(3, "Value", _mailList.PostingMode);
            editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
            editor.CloseComponent();
        });

        // The option to keep the stored password is shown only for an existing list; Password and
        // UseExistingPassword are written back separately.
        builder.OpenComponent<SecretInputFor>(30);
        builder.AddComponentParameter(31, "ShowUseExisting", _mailList.Id > 0);
        builder.AddComponentParameter(32, "For", (Expression<Func<string>>)(() => _mailList.Password));
        builder.AddComponentParameter(33, "Value", _mailList.Password);
        builder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.Password = value));
        builder.AddComponentParameter(35, "UseExisting", _mailList.UseExistingPassword);
        builder.AddComponentParameter(36, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => _mailList.UseExistingPassword = value));
        builder.CloseComponent();

        AddCheckBox(builder, 40, "mail-form-check-aside", () => _mailList.RequirePassword, _mailList.RequirePassword, value => _mailList.RequirePassword = value);

        AddEditor(builder, 50, null, () => _mailList.SubjectPrefix, editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            editor.AddComponentParameter(1, "Value", _mailList.SubjectPrefix);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _mailList.SubjectPrefix = value));
            editor.CloseComponent();
        });

        AddCheckBox(builder, 60, "mail-form-check-aside", () => _mailList.EnableSubjectPrefix, _mailList.EnableSubjectPrefix, value => _mailList.EnableSubjectPrefix = value);

        // Both limits use the shared integer editor, capped only at int.MaxValue.
        AddNumberEditor(builder, 70, () => _mailList.MaxMessageSize, _mailList.MaxMessageSize, value => _mailList.MaxMessageSize = value);
        AddNumberEditor(builder, 80, () => _mailList.MaxRecipientsPerMessage, _mailList.MaxRecipientsPerMessage, value => _mailList.MaxRecipientsPerMessage = value);

        // A plain CheckBox is used here instead of CheckBoxFor because the stored value is an
        // enum; it shows checked only for RepliesToList, so any other mode appears unchecked.
        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "form-group mail-form-field-wide mail-form-check");
        builder.OpenComponent<CheckBox>(92);
        builder.AddComponentParameter(93, "Label", LocalizationHelper.Localize(this, "ReplyToList"));
        builder.AddComponentParameter(94, "Checked", _mailList.ReplyToMode == ReplyToUi.RepliesToList);
        builder.AddComponentParameter(95, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ReplyToModeChanged));
        builder.CloseComponent();
        builder.CloseElement();

        // The three address fields use the option lists built in BindMailList; a stored value
        // missing from those options is still passed as the selected value.
        AddAddressDropdown(builder, 100, () => _mailList.ListToAddress, _listToAddressOptions, _mailList.ListToAddress, value => _mailList.ListToAddress = value);
        AddAddressDropdown(builder, 110, () => _mailList.ListFromAddress, _listFromAddressOptions, _mailList.ListFromAddress, value => _mailList.ListFromAddress = value);
        AddAddressDropdown(builder, 120, () => _mailList.ListReplyToAddress, _listReplyToAddressOptions, _mailList.ListReplyToAddress, value => _mailList.ListReplyToAddress = value);

        // Members are edited as a whole string array, and each change replaces the array on the
        // list.
        builder.OpenComponent<EmailsList>(130);
        builder.AddComponentParameter(131, "Class", "mail-form-field-wide");
        builder.AddComponentParameter(132, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
        builder.AddComponentParameter(133, "Emails", _mailList.Members);
        builder.AddComponentParameter(134, "EmailsChanged", EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
        builder.CloseComponent();

        builder.OpenComponent<MailFormSection>(140);
        builder.AddComponentParameter(141, "Title", LocalizationHelper.Localize(this, "ListAdditionalOptions"));
        // The extra options are rendered inside MailFormSection through a fragment that reuses the
        // same checkbox helper with its own sequence numbering.
        builder.AddComponentParameter(142, "ChildContent", (RenderFragment)(section =>
        {
            AddCheckBox(section, 0, "mail-form-field-wide mail-form-check", () => _mailList.DigestMode, _mailList.DigestMode, value => _mailList.DigestMode = value);
            AddCheckBox(section, 10, "mail-form-field-wide mail-form-check", () => _mailList.SendSubscribe, _mailList.SendSubscribe, value => _mailList.SendSubscribe = value);
            AddCheckBox(section, 20, "mail-form-field-wide mail-form-check", () => _mailList.SendUnsubscribe, _mailList.SendUnsubscribe, value => _mailList.SendUnsubscribe = value);
            AddCheckBox(section, 30, "mail-form-field-wide mail-form-check", () => _mailList.AllowUnsubscribe, _mailList.AllowUnsubscribe, value => _mailList.AllowUnsubscribe = value);
            AddCheckBox(section, 40, "mail-form-field-wide mail-form-check", () => _mailList.EnableListCommand, _mailList.EnableListCommand, value => _mailList.EnableListCommand = value);
            AddCheckBox(section, 50, "mail-form-field-wide mail-form-check", () => _mailList.EnableSubscribeCommand, _mailList.EnableSubscribeCommand, value => _mailList.EnableSubscribeCommand = value);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps an editor fragment in EditorWithLabelFor using sequence through sequence+3; the Class
    /// parameter is left out entirely when cssClass is null.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, string? cssClass, Expression<Func<TValue>> field, RenderFragment editor)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        if (cssClass is not null)
        {
            builder.AddComponentParameter(sequence + 1, "Class", cssClass);
        }
        builder.AddComponentParameter(sequence + 2, "For", field);
        builder.AddComponentParameter(sequence + 3, "ChildContent", editor);
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a bound CheckBoxFor using sequence through sequence+4; creating the callback with this
    /// as receiver makes the component re-render after the setter runs.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<bool>> field, bool value, Action<bool> setter)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", cssClass);
        builder.AddComponentParameter(sequence + 2, "For", field);
        builder.AddComponentParameter(sequence + 3, "Checked", value);
        builder.AddComponentParameter(sequence + 4, "CheckedChanged", EventCallback.Factory.Create(this, setter));
        builder.CloseComponent();
    }

    /// <summary>
    /// Integer editor built on AddEditor; value is captured when the tree is built, so the input
    /// shows the value from the latest render.
    /// </summary>
    private void AddNumberEditor(RenderTreeBuilder builder, int sequence, Expression<Func<int>> field, int value, Action<int> setter)
    {
        AddEditor(builder, sequence, null, field, editor =>
        {
            editor.OpenComponent<NumberInput<int>>(0);
            editor.AddComponentParameter(1, "Max", int.MaxValue);
            editor.AddComponentParameter(2, "Value", value);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setter));
            editor.CloseComponent();
        });
    }

    /// <summary>
    /// Address dropdown built on AddEditor with a fixed input style; the setter receives the
    /// selected item's key.
    /// </summary>
    private void AddAddressDropdown(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, IReadOnlyList<DropdownSelectorItem<string>> items, string? value, Action<string> setter)
    {
        AddEditor(builder, sequence, null, field, editor =>
        {
            editor.OpenComponent<DropdownSelector<string>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Items", items);
            editor.AddComponentParameter(3, "SelectedValue", value);
            editor.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create(this, setter));
            editor.CloseComponent();
        });
    }
}
