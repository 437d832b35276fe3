/*
 * Edits the message moderation settings of one dynamic distribution list. InitializeAsync fetches
 * the approval model for OrgItemId and Identity and copies its moderator and bypass-sender arrays
 * into editable lists, which the pickers replace as the user edits. PopulateModel goes to the
 * EditDistributionList wrapper as OnPopulateModel and SubmitAsync as OnValidSubmit. PopulateModel
 * has to run before the update is sent, because it is the only place the edited lists are written
 * back into the model that SubmitAsync sends. The moderator, sender and notification panels render
 * only while ModerationEnabled is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

[Authorize, Layout(typeof(MainLayout)),
 Route("/organizations/exchange-online/dynamic-distribution-list/approval")]
public class MessageApproval : EditBase
{
    /// <summary>
    /// Moderators can be picked only from contacts and mailboxes.
    /// </summary>
    private readonly EOAccountOptions _moderatorAccountsOptions = new()
    {
        Contacts = true, Mailboxes = true, DistributionLists = false, SecurityGroups = false,
        DefaultSecurityGroups = false, PublicFolders = false
    };

    /// <summary>
    /// Unlike moderators, senders who skip moderation may also be distribution lists.
    /// </summary>
    private readonly EOAccountOptions _senderAccountsOptions = new()
    {
        Contacts = true, Mailboxes = true, DistributionLists = true, SecurityGroups = false,
        DefaultSecurityGroups = false, PublicFolders = false
    };

    /// <summary>
    /// Its two account arrays lag behind the user's edits until PopulateModel copies the working
    /// lists into them.
    /// </summary>
    private ExchangeOnlineMessageApprovalUi _model;
    /// <summary>
    /// Working copies bound to the account pickers; AccountsChanged replaces the whole list
    /// reference rather than editing it.
    /// </summary>
    private List<EOAccount> _moderatorAccounts;
    private List<EOAccount> _senderAccounts;

    /// <summary>
    /// Nothing is loaded when Identity is null. ToList makes separate lists, so picker edits leave
    /// the model arrays alone, and a null array becomes an empty list.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        if (Identity != null)
        {
            _model = await Controller.GetMessageApproval(OrgItemId, Identity);
            _moderatorAccounts = _model.ModeratedBy != null ? _model.ModeratedBy.ToList() : new List<EOAccount>();

            _senderAccounts = _model.BypassModerationFromSendersOrMembers != null
                ? _model.BypassModerationFromSendersOrMembers.ToList()
                : new List<EOAccount>();
        }
    }

    private void PopulateModel()
    {
        // Null lists become empty arrays, so neither property is null after this step. The lists
        // are copied even when moderation is off, so moderators kept from before are still sent.
        _model.ModeratedBy = _moderatorAccounts != null ? _moderatorAccounts.ToArray() : Array.Empty<EOAccount>();

        _model.BypassModerationFromSendersOrMembers =
            _senderAccounts != null ? _senderAccounts.ToArray() : Array.Empty<EOAccount>();
    }

    /// <summary>
    /// Sends the whole model, not just the changed fields. The three localized strings are the
    /// start, success and failure messages handed to RunActionAsync. Any exception that escapes it
    /// is shown as a toast through Js instead of propagating.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            await BackgroundActions.RunActionAsync(async () => { await Controller.UpdateMessageApproval(OrgItemId, _model); },
                LocalizationHelper.Localize(this, "Init.Approval"),
                LocalizationHelper.Localize(this, "Success.Approval"),
                LocalizationHelper.Localize(this, "Error.Approval"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The wrapper receives the model, the current tab and both callbacks; this page supplies
        // only the tab's panels as ChildContent.
        builder.OpenComponent<EditDistributionList<ExchangeOnlineMessageApprovalUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Identity", Identity);
        builder.AddComponentParameter(4, "CurrentTab", EditTabs.MessageApproval);
        builder.AddComponentParameter(5, "Model", _model);
        builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CollapsedPanel>(9);
            content.AddAttribute(10, "Header", (RenderFragment)(header =>
            {
                header.AddContent(11, LocalizationHelper.Localize(this, "Header.EnableModeration"));
            }));
            content.AddAttribute(12, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<EditorWithLabel>(13);
                body.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "Label.EnableModeration"));
                body.AddAttribute(15, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<CheckBoxFor<bool>>(16);
                    // For points the checkbox at the model property, while Value and ValueChanged
                    // carry the value itself.
                    editor.AddComponentParameter(17, "For", (Expression<Func<bool>>)(() => _model.ModerationEnabled));
                    editor.AddComponentParameter(18, "Value", _model.ModerationEnabled);
                    editor.AddComponentParameter(19, "ValueChanged",
                        EventCallback.Factory.Create<bool>(this, value => { _model.ModerationEnabled = value; }));
                    editor.CloseComponent();
                }));
                body.CloseComponent();
            }));
            content.CloseComponent();

            // Hiding these panels clears nothing: moderators, senders and the notification choice
            // stay in the lists and the model.
            if (_model.ModerationEnabled)
            {
                content.OpenComponent<CollapsedPanel>(20);
                content.AddAttribute(21, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(22, LocalizationHelper.Localize(this, "Header.Moderators"));
                }));
                content.AddAttribute(23, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<EditorWithLabelFor<EOAccount[]>>(24);
                    body.AddComponentParameter(25, "For", (Expression<Func<EOAccount[]>>)(() => _model.ModeratedBy));
                    body.AddComponentParameter(26, "ChildContent", (RenderFragment)(editor =>
                    {
                        // While IsLoading is true, a spinner is shown instead of the picker.
                        if (!IsLoading)
                        {
                            editor.OpenComponent<EOAccountList>(27);
                            editor.AddComponentParameter(28, "Options", _moderatorAccountsOptions);
                            editor.AddComponentParameter(29, "OrgItemId", OrgItemId);
                            editor.AddComponentParameter(30, "Accounts", _moderatorAccounts);
                            // This only swaps the working list; the model sees the change when
                            // PopulateModel runs.
                            editor.AddComponentParameter(31, "AccountsChanged",
                                EventCallback.Factory.Create<List<EOAccount>>(this, value => { _moderatorAccounts = value; }));
                            editor.CloseComponent();
                        }
                        else
                        {
                            editor.OpenComponent<Spinner>(32);
                            editor.CloseComponent();
                        }
                    }));
                    body.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<CollapsedPanel>(34);
                content.AddAttribute(35, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(36, LocalizationHelper.Localize(this, "Header.Senders"));
                }));
                content.AddAttribute(37, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<EditorWithLabelFor<EOAccount[]>>(38);
                    // Same layout as the moderator panel, but with the sender options and the
                    // bypass list.
                    body.AddComponentParameter(39, "For",
                        (Expression<Func<EOAccount[]>>)(() => _model.BypassModerationFromSendersOrMembers));
                    body.AddComponentParameter(40, "ChildContent", (RenderFragment)(editor =>
                    {
                        if (!IsLoading)
                        {
                            editor.OpenComponent<EOAccountList>(41);
                            editor.AddComponentParameter(42, "Options", _senderAccountsOptions);
                            editor.AddComponentParameter(43, "OrgItemId", OrgItemId);
                            editor.AddComponentParameter(44, "Accounts", _senderAccounts);
                            editor.AddComponentParameter(45, "AccountsChanged",
                                EventCallback.Factory.Create<List<EOAccount>>(this, value => { _senderAccounts = value; }));
                            editor.CloseComponent();
                        }
                        else
                        {
                            editor.OpenComponent<Spinner>(46);
                            editor.CloseComponent();
                        }
                    }));
                    body.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<CollapsedPanel>(48);
                content.AddAttribute(49, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(50, LocalizationHelper.Localize(this, "Header.Notifications"));
                }));
                content.AddAttribute(51, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<RadioEnum<ExchangeOnlineTransportModerationNotificationFlagsUi>>(52);
                    body.AddComponentParameter(53, "Inline", false);
                    // The notification choice is written straight into the model, unlike the
                    // account lists, so PopulateModel never touches it.
                    body.AddComponentParameter(54, "SelectedItem", _model.SendModerationNotifications);
                    body.AddComponentParameter(55, "SelectedItemChanged",
                        EventCallback.Factory.Create<ExchangeOnlineTransportModerationNotificationFlagsUi>(this,
                            value => { _model.SendModerationNotifications = value; }));
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
