/*
 * Loads one mailbox's mail flow settings for the page's organization item and mailbox, then copies
 * the accepted, rejected and send-on-behalf account arrays into editable lists. From the loaded
 * data it also sets the accept and reject modes and the forwarding account name. PopulateModel
 * writes the lists and the forwarding choice back into the shared model. SubmitData sends that
 * model to the mailbox controller inside a background action with localized messages. Errors from
 * loading and saving are caught and shown as toasts instead of being thrown.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using AccountsSelector = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.AccountsSelector;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/mailboxes/mailflow")]
public partial class MailFlowSettings : EditMailboxBase
{
    /// <summary>
    /// These are the account kinds offered when picking allowed senders; the reject options below
    /// enable the same five kinds.
    /// </summary>
    private readonly ExchangeAccountOptions _acceptAccountsOptions = new()
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Equipments = true,
        Rooms = true
    };

    private readonly ExchangeAccountOptions _rejectAccountsOptions = new()
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Rooms = true,
        Equipments = true
    };

    /// <summary>
    /// Send-on-behalf candidates leave out contacts and shared mailboxes.
    /// </summary>
    private readonly ExchangeAccountOptions _sendOnBehalfAccountsOptions = new()
    {
        Mailboxes = true,
        Rooms = true,
        Equipments = true
    };
    private readonly ExchangeAccountOptions _options = new()
    {
        DistributionLists = true,
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Rooms = true,
        Equipments = true,
    };

    private List<ExchangeAccountUi> _acceptAccounts;
    private AcceptMessagesType _acceptMessages;
    private string _forwardingAccountName;
    private MailboxMailFlowUi _model;
    private List<ExchangeAccountUi> _rejectAccounts;
    private RejectMessagesType _rejectMessages;
    private List<ExchangeAccountUi> _sendOnBehalfAccounts;
    private AccountsSelector _accountsSelector;

    protected override async Task InitializeAsync()
    {
        // If the fetch throws, the toast is shown and neither Initialize helper runs, so _model
        // and the lists stay unset.
        try
        {
            _model = await MailboxController.GetMailboxMailFlowSettings(OrgItemId, MailboxId);
            InitializeAccounts();
            InitializeForwarding();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private void InitializeAccounts()
    {
        // Each list is a new copy, so edits leave the model's arrays alone until PopulateModel
        // writes them back; a null array becomes an empty list.
        _acceptAccounts = _model.AcceptAccounts?.ToList() ?? [];
        _rejectAccounts = _model.RejectAccounts?.ToList() ?? [];
        _sendOnBehalfAccounts = _model.SendOnBehalfAccounts?.ToList() ?? [];
    }

    private void InitializeForwarding()
    {
        // Any loaded accepted sender gives OnlySelected, while a null or empty array gives All;
        // for example, one accept account yields OnlySelected.
        _acceptMessages = _model.AcceptAccounts != null && _model.AcceptAccounts.Any()
            ? AcceptMessagesType.OnlySelected
            : AcceptMessagesType.All;

        _rejectMessages = _model.RejectAccounts != null && _model.RejectAccounts.Any()
            ? RejectMessagesType.Sender
            : RejectMessagesType.None;

        // Only the name is kept here; PopulateModel looks it up again among the selector's
        // accounts.
        _forwardingAccountName = _model.ForwardingAccount?.AccountName;
    }

    private void PopulateModel()
    {
        // Null lists are stored as empty arrays, never as null.
        _model.SendOnBehalfAccounts = _sendOnBehalfAccounts?.ToArray() ?? [];
        _model.AcceptAccounts = _acceptAccounts?.ToArray() ?? [];
        _model.RejectAccounts = _rejectAccounts?.ToArray() ?? [];

        // Forwarding is cleared when it is disabled or when no selector is set.
        if (_model.EnableForwarding && _accountsSelector != null)
        {
            // Matching is by exact account name; a name not found among the selector's accounts
            // leaves ForwardingAccount null even though forwarding is enabled.
            var item = _accountsSelector.GetAllAccounts().FirstOrDefault(a => a.AccountName == _forwardingAccountName);
            // Only AccountName is copied into the new object.
            _model.ForwardingAccount = item == null
                ? null
                : new ExchangeAccountUi
                {
                    AccountName = item.AccountName
                };

            return;
        }

        _model.ForwardingAccount = null;
    }

    private async Task SubmitData()
    {
        try
        {
            // The update runs through the background action runner, with localized start and
            // success texts.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await MailboxController.UpdateMailboxMailFlowSettings(OrgItemId, MailboxId, _model);
            }, LocalizationHelper.Localize<MailFlowSettings>(this, "Init.MailFlow"), LocalizationHelper.Localize<MailFlowSettings>(this, "Success.MailFlow"), "");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
