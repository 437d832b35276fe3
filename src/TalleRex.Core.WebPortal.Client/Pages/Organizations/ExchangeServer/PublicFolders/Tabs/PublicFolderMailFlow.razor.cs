/*
 * Edits a public folder's mail-flow settings: who may send to it, who is rejected, and whether
 * senders must authenticate. InitializeAsync loads the current settings and derives the two radio
 * modes and the editable account lists from them. The render methods bind radios, account pickers
 * and a checkbox to those fields. SubmitData rebuilds the accept and reject sets from the current
 * modes, blocks any name found in both, and only then sends the update. All the state lives in the
 * private fields that these methods share.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;

[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/public-folder/mailflow")]
[Authorize]
public class PublicFolderMailFlow : EditPublicFolderBase
{
    /// <summary>
    /// One options instance is handed to both the accept and the reject account pickers.
    /// </summary>
    private readonly ExchangeAccountOptions _accountOptions = new()
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Equipments = true,
        Rooms = true,

    };
    /// <summary>
    /// This and the reject list are copies of the loaded collections and stay null if the server
    /// sent none; the Get methods treat null as empty.
    /// </summary>
    private List<ExchangeAccountUi> _acceptAccounts;
    private AcceptMessagesType _acceptMessagesFrom;
    private PublicFolderUi _model;
    private List<ExchangeAccountUi> _rejectAccounts;

    private RejectMessagesType _rejectMessagesFrom;

    /// <summary>
    /// Overrides the base's load step; _model stays null until the controller call returns.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        _model = await Controller.GetMailFlowSettings(OrgItemId, PublicFolderId);

        // A non-empty list picks the restrictive mode. An empty or null list falls back to All and
        // None, so a folder saved with no selected accounts reopens in the open mode.
        _acceptMessagesFrom = _model.AcceptAccounts != null && _model.AcceptAccounts.Any() ? AcceptMessagesType.OnlySelected : AcceptMessagesType.All;
        _rejectMessagesFrom = _model.RejectAccounts != null && _model.RejectAccounts.Any() ? RejectMessagesType.Sender : RejectMessagesType.None;

        // ToList makes separate lists, so the pickers can replace or change them without touching
        // _model's collections.
        if (_model.AcceptAccounts != null)
            _acceptAccounts = _model.AcceptAccounts.ToList();

        if (_model.RejectAccounts != null)
            _rejectAccounts = _model.RejectAccounts.ToList();
    }

    /// <summary>
    /// The selection counts only in OnlySelected mode. Accounts picked and then hidden by switching
    /// to All are kept in the field but are not sent, and switching back shows them again.
    /// </summary>
    private ExchangeAccountUi[] GetAcceptAccounts()
    {
        if (_acceptMessagesFrom != AcceptMessagesType.OnlySelected)
            return [];
        return _acceptAccounts?.ToArray() ?? [];
    }

    private ExchangeAccountUi[] GetRejectAccounts()
    {
        if (_rejectMessagesFrom != RejectMessagesType.Sender)
            return [];
        return _rejectAccounts?.ToArray() ?? [];
    }

    /// <summary>
    /// Validation runs before the update: a failed duplicate check returns before DoAction, so
    /// nothing is saved.
    /// </summary>
    private async Task SubmitData()
    {
        var acceptAccounts = GetAcceptAccounts();
        var rejectAccounts = GetRejectAccounts();

        // Matches by AccountName with the default string comparer. IntersectBy yields each name
        // once, so with accept [a, b, b] and reject [b, c] the result is [b].
        var existing = acceptAccounts.IntersectBy(rejectAccounts.Select(r => r.AccountName), a => a.AccountName).ToList();

        if (existing.Any())
        {
            // The localized template is formatted with the invariant culture; its argument is the
            // comma-joined duplicate names, and 5000 is passed as the toast's duration argument.
            await JsHelper.ToastError(Js, string.Format(CultureInfo.InvariantCulture, this.Localize<PublicFolderMailFlow>("Error.Duplicates"), string.Join(", ", existing.Select(d => d.AccountName))), null, 5000);
            return;
        }

        await DoAction(async () =>
        {
            // A new PublicFolderUi is sent carrying only these three values, not _model itself.
            // The checkbox writes straight into _model, which is why its flag is read from there.
            await Controller.UpdateMailFlowSettings(OrgItemId, PublicFolderId, new PublicFolderUi
            {
                AcceptAccounts = acceptAccounts,
                RejectAccounts = rejectAccounts,
                RequireSenderAuthentication = _model.RequireSenderAuthentication
            });
        }, this.Localize<PublicFolderMailFlow>("Init.MailFlow"), this.Localize<PublicFolderMailFlow>("Success.MailFlow"));
    }

    /// <summary>
    /// Wraps the tab in the shared public-folder editor shell, marking MailFlow as the current tab
    /// and routing its valid-submit event to SubmitData.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditPublicFolder<PublicFolderUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "PublicFolderId", (int?)PublicFolderId);
        builder.AddComponentParameter(5, "CurrentTab", PublicFolderTabs.MailFlow);
        builder.AddComponentParameter(6, "Model", _model);
        builder.AddComponentParameter(7, "MailEnabledVisible", MailEnabledVisible);
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitData));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        // Only the spinner is emitted while loading, because the panels below read _model, which
        // is null until InitializeAsync sets it.
        if (Loading)
        {
            builder.OpenComponent<Spinner>(10);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<CollapsedPanel>(11);
        builder.AddAttribute(12, "Header", (RenderFragment)(header => header.AddContent(13, this.Localize<PublicFolderMailFlow>("Header.Accept"))));
        builder.AddAttribute(14, "Body", (RenderFragment)RenderAcceptBody);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(32);
        builder.AddAttribute(33, "Header", (RenderFragment)(header => header.AddContent(34, this.Localize<PublicFolderMailFlow>("Header.Reject"))));
        builder.AddAttribute(35, "Body", (RenderFragment)RenderRejectBody);
        builder.CloseComponent();
    }

    private void RenderAcceptBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "pb-1");
        builder.OpenComponent<RadioEnum<AcceptMessagesType>>(17);
        builder.AddComponentParameter(18, "Inline", false);
        builder.AddComponentParameter(19, "SelectedItem", _acceptMessagesFrom);
        // Creating the callback with this as receiver re-renders this component after the value
        // changes. That re-render is what shows or hides the account picker below.
        builder.AddComponentParameter(20, "SelectedItemChanged", EventCallback.Factory.Create<AcceptMessagesType>(this, value => _acceptMessagesFrom = value));
        builder.CloseComponent();
        builder.CloseElement();

        // The picker appears only in OnlySelected mode, matching the mode in which
        // GetAcceptAccounts sends the list.
        if (_acceptMessagesFrom == AcceptMessagesType.OnlySelected)
        {
            builder.OpenComponent<AccountsList>(21);
            builder.AddComponentParameter(22, "Options", _accountOptions);
            builder.AddComponentParameter(23, "HideIfGridEmpty", true);
            builder.AddComponentParameter(24, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(25, "Accounts", _acceptAccounts);
            builder.AddComponentParameter(26, "AccountsChanged", EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _acceptAccounts = value));
            builder.CloseComponent();
        }

        // The For expression points at the same property that the Value and ValueChanged pair read
        // and write, so both refer to one field of _model.
        Expression<Func<bool>> requireAuthentication = () => _model.RequireSenderAuthentication;
        builder.OpenComponent<CheckBoxFor<bool>>(27);
        builder.AddComponentParameter(28, "For", requireAuthentication);
        builder.AddComponentParameter(29, "Value", _model.RequireSenderAuthentication);
        builder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.RequireSenderAuthentication = value));
        builder.CloseComponent();
    }

    private void RenderRejectBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "pb-1");
        builder.OpenComponent<RadioEnum<RejectMessagesType>>(38);
        builder.AddComponentParameter(39, "Inline", false);
        builder.AddComponentParameter(40, "SelectedItem", _rejectMessagesFrom);
        builder.AddComponentParameter(41, "SelectedItemChanged", EventCallback.Factory.Create<RejectMessagesType>(this, value => _rejectMessagesFrom = value));
        builder.CloseComponent();
        builder.CloseElement();

        // As on the accept side, the picker appears only in the mode in which GetRejectAccounts
        // sends its accounts.
        if (_rejectMessagesFrom == RejectMessagesType.Sender)
        {
            builder.OpenComponent<AccountsList>(42);
            builder.AddComponentParameter(43, "Options", _accountOptions);
            builder.AddComponentParameter(44, "HideIfGridEmpty", true);
            builder.AddComponentParameter(45, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(46, "Accounts", _rejectAccounts);
            builder.AddComponentParameter(47, "AccountsChanged", EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _rejectAccounts = value));
            builder.CloseComponent();
        }
    }
}
