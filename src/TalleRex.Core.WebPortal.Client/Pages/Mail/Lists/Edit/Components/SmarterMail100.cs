/*
 * Blazor edit control for the settings of one mail list, built by hand with a RenderTreeBuilder. A
 * caller must pass a list to BindMailList before anything shows: that call stores the list and
 * loads the package's mail accounts through the injected controller. It then builds the moderator,
 * To, From and Reply-To dropdown options and triggers a render. BuildRenderTree draws one input
 * per list property. Each input writes its changes straight back into the stored MailListUi
 * instance through an EventCallback, so the caller's object holds the edits with no separate save
 * step here.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    using Core.WebPortal.Client.Pages.Mail.Components;
    using Core.WebPortal.Client.Shared;
    using Core.WebPortal.Components.FormControls;
    using Core.WebPortal.Components.FormControls.Dropdown;
    using Core.WebPortal.Controllers.Mail;
    using Core.WebPortal.Dto.Mail.Lists;
    using Core.WebPortal.Shared.Helpers;

    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    /// <summary>
    /// The stored list and the four option arrays are the only state. The render code reads them
    /// and does not call the controller.
    /// </summary>
    public class SmarterMail100 : MailEditControlBase, IMailListEditControl
    {
        /// <summary>
        /// Null until the first BindMailList with a non-null list, and BuildRenderTree renders
        /// nothing while it stays null. Every ValueChanged callback below assigns into this same
        /// instance, so edits land in the object the caller passed in.
        /// </summary>
        private MailListUi _mailList;

        /// <summary>
        /// Starts as an empty array so the field is never null, and each successful bind replaces
        /// it and the other three option arrays below.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<string>> _moderators = Array.Empty<DropdownSelectorItem<string>>();
        private IReadOnlyList<DropdownSelectorItem<string>> _listToAddressOptions = Array.Empty<DropdownSelectorItem<string>>();
        private IReadOnlyList<DropdownSelectorItem<string>> _listFromAddressOptions = Array.Empty<DropdownSelectorItem<string>>();
        private IReadOnlyList<DropdownSelectorItem<string>> _listReplyToAddressOptions = Array.Empty<DropdownSelectorItem<string>>();

        /// <summary>
        /// Used only in BindMailList, to fetch the accounts that become moderator and address
        /// choices.
        /// </summary>
        [Inject]
        protected IMailController MailController { get; set; }

        /// <summary>
        /// Binds the control to a list and rebuilds every option array from the package's accounts
        /// before asking for a render. A later call with another list replaces all of this state,
        /// so the last bound list wins.
        /// </summary>
        public async Task BindMailList(MailListUi mailList)
        {
            // A null list returns at once with no state change and no render, so any list bound
            // earlier stays in place.
            if (mailList == null)
            {
                return;
            }

            _mailList = mailList;

            var moderators = (await MailController.GetMailAccounts(mailList.PackageId,
                true)).Select(x => new DropdownSelectorItem<string>(
                (x.PrincipalName.NameWithDomain), x.PrincipalName.NameWithDomain ?? string.Empty)).ToList();

            if (mailList.Id > 0)
            {
                moderators = moderators.Where(x => x.Key.GetDomainName() == mailList.PrincipalName.Domain)
                    .ToList();
            }

            // The filtered list feeds the moderator dropdown on its own, and also the tail of the
            // To and From option lists below.
            _moderators = moderators.ToArray();

            // The To options are every MailListAddressOptions value except SPECIFIEDMODERATOR,
            // followed by the moderator accounts. An enum entry's key is its name in upper case
            // and its label is its localized text. Keys from both sources share one string space,
            // so ListToAddress may end up holding either an option name or an address.
            _listToAddressOptions = Enum.GetValues<MailListAddressOptions>()
                .Where(x => x != MailListAddressOptions.SPECIFIEDMODERATOR)
                .Select(x => new DropdownSelectorItem<string>(x.ToString().ToUpperInvariant(),
                    x.Localize()))
                .Concat(moderators).ToArray();

            // The From options keep only AS_SENDER and SPECIFIEDMODERATOR, in the order
            // Enum.GetValues returns them, and then append the same moderator accounts.
            _listFromAddressOptions = Enum.GetValues<MailListAddressOptions>()
                .Where(x => x == MailListAddressOptions.AS_SENDER || x == MailListAddressOptions.SPECIFIEDMODERATOR)
                .Select(x => new DropdownSelectorItem<string>(x.ToString().ToUpperInvariant(),
                    x.Localize()))
                .Concat(moderators).ToArray();

            // Reply-To gets its own array holding the same entries as the From options, so the two
            // dropdowns offer identical choices.
            _listReplyToAddressOptions = _listFromAddressOptions.ToArray();

            // Binding is started by the caller rather than by a parameter change, so this call is
            // what makes the form render for the newly bound list.
            StateHasChanged();
        }

        /// <summary>
        /// Maps the Reply-to-list checkbox onto the enum: checked sets RepliesToList and unchecked
        /// sets CUSTOM, whatever mode the list had before. It does nothing if no list is bound.
        /// </summary>
        private void ReplyToModeChanged(bool replyToList)
        {
            if (_mailList != null)
            {
                _mailList.ReplyToMode = replyToList ? ReplyToUi.RepliesToList : ReplyToUi.CUSTOM;
            }
        }

        /// <summary>
        /// Draws nothing until a list is bound. The integer passed with each frame is its sequence
        /// number, which Blazor's diffing uses to match frames between renders. Each number is a
        /// fixed literal that is unique within its builder, so new frames need new numbers rather
        /// than reused or shifted ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailList == null)
            {
                return;
            }

            // Wide description field, edited in a three-row text area whose changes assign
            // Description directly.
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "Class", "mail-form-field-wide");
            builder.AddComponentParameter(2, "For", (Expression<Func<string>>)(() => _mailList.Description));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<TextAreaInput>(4);
                childBuilder.AddComponentParameter(5, "Rows", (int?)3);
                childBuilder.AddComponentParameter(6, "Value", _mailList.Description);
                childBuilder.AddComponentParameter(7, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.Description = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // Only adds whitespace between the rendered components and carries no data.
            builder.AddMarkupContent(8, "\r\n    ");

            builder.OpenComponent<EditorWithLabelFor<string>>(9);
            builder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _mailList.ModeratorAddress));
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // The moderator dropdown is searchable and lists only the filtered accounts, with
                // no enum options. Its CSS class comes from InputClass evaluated for
                // ModeratorAddress, and the default label shows until a moderator is chosen.
                childBuilder.OpenComponent<DropdownSelector<string>>(12);
                childBuilder.AddComponentParameter(13, "Class", this.InputClass(() => _mailList.ModeratorAddress));
                childBuilder.AddComponentParameter(14, "Items", _moderators);
                childBuilder.AddComponentParameter(15, "ShowSearch", true);
                childBuilder.AddComponentParameter(16, "DefaultLabel", this.Localize("ChooseModerator"));
                childBuilder.AddComponentParameter(17, "SelectedValue", _mailList.ModeratorAddress);
                childBuilder.AddComponentParameter(18, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.ModeratorAddress = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\r\n    ");

            // The posting mode is nullable, and ModeratorCanPost is excluded from the choices, so
            // the user can never pick it here.
            builder.OpenComponent<EditorWithLabelFor<PostingModeUi?>>(20);
            builder.AddComponentParameter(21, "For", (Expression<Func<PostingModeUi?>>)(() => _mailList.PostingMode));
            builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<EnumDropdownSelector<PostingModeUi>>(23);
                childBuilder.AddComponentParameter(24, "Class", "styled-as-input");
                childBuilder.AddComponentParameter(25, "ExcludeArray", new[] { PostingModeUi.ModeratorCanPost });
                childBuilder.AddComponentParameter(26, "Value", _mailList.PostingMode);
                childBuilder.AddComponentParameter(27, "ValueChanged",
                    EventCallback.Factory.Create<PostingModeUi?>(this, value => _mailList.PostingMode = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(28, "\r\n    ");

            // The password input offers "use existing" only for a list with a positive Id. Both
            // the entered text and the use-existing flag are written back to the list separately.
            builder.OpenComponent<SecretInputFor>(29);
            builder.AddComponentParameter(30, "ShowUseExisting", _mailList.Id > 0);
            builder.AddComponentParameter(31, "For", (Expression<Func<string>>)(() => _mailList.Password));
            builder.AddComponentParameter(32, "Value", _mailList.Password);
            builder.AddComponentParameter(33, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _mailList.Password = value));
            builder.AddComponentParameter(34, "UseExisting", _mailList.UseExistingPassword);
            builder.AddComponentParameter(35, "UseExistingChanged",
                EventCallback.Factory.Create<bool>(this, value => _mailList.UseExistingPassword = value));
            builder.CloseComponent();
            builder.AddMarkupContent(36, "\r\n    ");

            // The RequirePassword flag is a checkbox placed beside the password input.
            builder.OpenComponent<CheckBoxFor<bool>>(37);
            builder.AddComponentParameter(38, "Class", "mail-form-check-aside");
            builder.AddComponentParameter(39, "For", (Expression<Func<bool>>)(() => _mailList.RequirePassword));
            builder.AddComponentParameter(40, "Value", _mailList.RequirePassword);
            builder.AddComponentParameter(41, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => _mailList.RequirePassword = value));
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\r\n    ");

            // The subject prefix text and its enable flag are separate properties. The checkbox
            // that follows toggles EnableSubjectPrefix without clearing the text.
            builder.OpenComponent<EditorWithLabelFor<string>>(43);
            builder.AddComponentParameter(44, "For", (Expression<Func<string>>)(() => _mailList.SubjectPrefix));
            builder.AddComponentParameter(45, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<TextInput<string>>(46);
                childBuilder.AddComponentParameter(47, "Value", _mailList.SubjectPrefix);
                childBuilder.AddComponentParameter(48, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.SubjectPrefix = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(49, "\r\n    ");

            builder.OpenComponent<CheckBoxFor<bool>>(50);
            builder.AddComponentParameter(51, "Class", "mail-form-check-aside");
            builder.AddComponentParameter(52, "For", (Expression<Func<bool>>)(() => _mailList.EnableSubjectPrefix));
            builder.AddComponentParameter(53, "Value", _mailList.EnableSubjectPrefix);
            builder.AddComponentParameter(54, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, value => _mailList.EnableSubjectPrefix = value));
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\r\n    ");

            // The maximum message size takes whole numbers up to int.MaxValue. No minimum is
            // passed to the input.
            builder.OpenComponent<EditorWithLabelFor<int>>(56);
            builder.AddComponentParameter(57, "For", (Expression<Func<int>>)(() => _mailList.MaxMessageSize));
            builder.AddComponentParameter(58, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<NumberInput<int>>(59);
                childBuilder.AddComponentParameter(60, "Max", int.MaxValue);
                childBuilder.AddComponentParameter(61, "Value", _mailList.MaxMessageSize);
                childBuilder.AddComponentParameter(62, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _mailList.MaxMessageSize = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(63, "\r\n    ");

            // The recipients-per-message limit uses the same int input with the same upper bound
            // and no minimum.
            builder.OpenComponent<EditorWithLabelFor<int>>(64);
            builder.AddComponentParameter(65, "For", (Expression<Func<int>>)(() => _mailList.MaxRecipientsPerMessage));
            builder.AddComponentParameter(66, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<NumberInput<int>>(67);
                childBuilder.AddComponentParameter(68, "Max", int.MaxValue);
                childBuilder.AddComponentParameter(69, "Value", _mailList.MaxRecipientsPerMessage);
                childBuilder.AddComponentParameter(70, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _mailList.MaxRecipientsPerMessage = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(71, "\r\n    ");

            // A plain CheckBox inside a hand-written div is used here because ReplyToMode is an
            // enum, not a bool. The checked state is derived from equality with RepliesToList, and
            // changes go through ReplyToModeChanged.
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "form-group mail-form-field-wide mail-form-check");
            builder.OpenComponent<CheckBox>(74);
            builder.AddComponentParameter(75, "Label", this.Localize("ReplyToList"));
            builder.AddComponentParameter(76, "Checked", _mailList.ReplyToMode == ReplyToUi.RepliesToList);
            builder.AddComponentParameter(77, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, ReplyToModeChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(78, "\r\n    ");

            // The To address dropdown draws from the To options built in BindMailList. Its
            // selected value is matched against their string keys.
            builder.OpenComponent<EditorWithLabelFor<string>>(79);
            builder.AddComponentParameter(80, "For", (Expression<Func<string>>)(() => _mailList.ListToAddress));
            builder.AddComponentParameter(81, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropdownSelector<string>>(82);
                childBuilder.AddComponentParameter(83, "Class", "styled-as-input");
                childBuilder.AddComponentParameter(84, "Items", _listToAddressOptions);
                childBuilder.AddComponentParameter(85, "SelectedValue", _mailList.ListToAddress);
                childBuilder.AddComponentParameter(86, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.ListToAddress = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(87, "\r\n    ");

            // The From address dropdown uses the From options: AS_SENDER, SPECIFIEDMODERATOR and
            // the account addresses.
            builder.OpenComponent<EditorWithLabelFor<string>>(88);
            builder.AddComponentParameter(89, "For", (Expression<Func<string>>)(() => _mailList.ListFromAddress));
            builder.AddComponentParameter(90, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropdownSelector<string>>(91);
                childBuilder.AddComponentParameter(92, "Class", "styled-as-input");
                childBuilder.AddComponentParameter(93, "Items", _listFromAddressOptions);
                childBuilder.AddComponentParameter(94, "SelectedValue", _mailList.ListFromAddress);
                childBuilder.AddComponentParameter(95, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.ListFromAddress = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(96, "\r\n    ");

            // Reply-To uses its own copy of the From options. Its selection is stored in
            // ListReplyToAddress, independent of ReplyToMode.
            builder.OpenComponent<EditorWithLabelFor<string>>(97);
            builder.AddComponentParameter(98, "For", (Expression<Func<string>>)(() => _mailList.ListReplyToAddress));
            builder.AddComponentParameter(99, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropdownSelector<string>>(100);
                childBuilder.AddComponentParameter(101, "Class", "styled-as-input");
                childBuilder.AddComponentParameter(102, "Items", _listReplyToAddressOptions);
                childBuilder.AddComponentParameter(103, "SelectedValue", _mailList.ListReplyToAddress);
                childBuilder.AddComponentParameter(104, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _mailList.ListReplyToAddress = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(105, "\r\n    ");

            // The member addresses are edited as a string array, and each change replaces the
            // whole Members array with the one the EmailsList component hands back.
            builder.OpenComponent<EmailsList>(106);
            builder.AddComponentParameter(107, "Class", "mail-form-field-wide");
            builder.AddComponentParameter(108, "For", (Expression<Func<string[]>>)(() => _mailList.Members));
            builder.AddComponentParameter(109, "Emails", _mailList.Members);
            builder.AddComponentParameter(110, "EmailsChanged",
                EventCallback.Factory.Create<string[]>(this, value => _mailList.Members = value));
            builder.CloseComponent();
            builder.AddMarkupContent(111, "\r\n    ");

            // A titled section holds six independent boolean options, each bound the same way as
            // the checkboxes above. Its ChildContent is passed with AddAttribute rather than
            // AddComponentParameter, but it reaches the section as the same parameter.
            builder.OpenComponent<MailFormSection>(112);
            builder.AddComponentParameter(113, "Title", this.Localize("ListAdditionalOptions"));
            builder.AddAttribute(114, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<CheckBoxFor<bool>>(115);
                childBuilder.AddComponentParameter(116, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(117, "For", (Expression<Func<bool>>)(() => _mailList.DigestMode));
                childBuilder.AddComponentParameter(118, "Value", _mailList.DigestMode);
                childBuilder.AddComponentParameter(119, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.DigestMode = value));
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(120, "\r\n        ");

                childBuilder.OpenComponent<CheckBoxFor<bool>>(121);
                childBuilder.AddComponentParameter(122, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(123, "For", (Expression<Func<bool>>)(() => _mailList.SendSubscribe));
                childBuilder.AddComponentParameter(124, "Value", _mailList.SendSubscribe);
                childBuilder.AddComponentParameter(125, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.SendSubscribe = value));
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(126, "\r\n        ");

                childBuilder.OpenComponent<CheckBoxFor<bool>>(127);
                childBuilder.AddComponentParameter(128, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(129, "For", (Expression<Func<bool>>)(() => _mailList.SendUnsubscribe));
                childBuilder.AddComponentParameter(130, "Value", _mailList.SendUnsubscribe);
                childBuilder.AddComponentParameter(131, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.SendUnsubscribe = value));
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(132, "\r\n        ");

                childBuilder.OpenComponent<CheckBoxFor<bool>>(133);
                childBuilder.AddComponentParameter(134, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(135, "For", (Expression<Func<bool>>)(() => _mailList.AllowUnsubscribe));
                childBuilder.AddComponentParameter(136, "Value", _mailList.AllowUnsubscribe);
                childBuilder.AddComponentParameter(137, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.AllowUnsubscribe = value));
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(138, "\r\n        ");

                childBuilder.OpenComponent<CheckBoxFor<bool>>(139);
                childBuilder.AddComponentParameter(140, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(141, "For", (Expression<Func<bool>>)(() => _mailList.EnableListCommand));
                childBuilder.AddComponentParameter(142, "Value", _mailList.EnableListCommand);
                childBuilder.AddComponentParameter(143, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.EnableListCommand = value));
                childBuilder.CloseComponent();
                childBuilder.AddMarkupContent(144, "\r\n        ");

                // Last option in the section, bound to EnableSubscribeCommand. Its CloseComponent
                // ends the fragment before the section itself is closed.
                childBuilder.OpenComponent<CheckBoxFor<bool>>(145);
                childBuilder.AddComponentParameter(146, "Class", "mail-form-field-wide mail-form-check");
                childBuilder.AddComponentParameter(147, "For", (Expression<Func<bool>>)(() => _mailList.EnableSubscribeCommand));
                childBuilder.AddComponentParameter(148, "Value", _mailList.EnableSubscribeCommand);
                childBuilder.AddComponentParameter(149, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _mailList.EnableSubscribeCommand = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
