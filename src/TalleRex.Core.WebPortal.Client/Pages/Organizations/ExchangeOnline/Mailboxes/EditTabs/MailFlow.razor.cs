/*
 * Loads one mailbox's mail-flow settings, turns them into form state, keeps that state consistent
 * as the user edits, and submits it. The account-type flags are set before the base initialization
 * is awaited, and PrepareData reads them to fetch accounts for the forwarding dropdown.
 * PrepareData fills the model and derives the forwarding toggle, the internal-or-external target
 * and both radio choices from it. The change handlers clear whichever model fields the new choice
 * makes irrelevant, so the submitted model matches what the form shows.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailboxes/mailflow")]
public partial class MailFlow : EditBase
{
    /// <summary>
    /// Stays null until PrepareData has loaded it, which is why the submit and change handlers
    /// check it first.
    /// </summary>
    private ExchangeOnlineMailboxMailFlowUi? _model;
    private bool _enabledForwarding;
    private ExchangeOnlineForwardingTargetTypeUi _forwardingTargetType;
    private AcceptMessagesOption _acceptMessagesRadioSelectedItem;
    private RejectMessagesOption _rejectMessagesRadioSelectedItem;

    /// <summary>
    /// Starts empty so the dropdown has groups to bind to before the accounts arrive.
    /// </summary>
    private System.Collections.Generic.IReadOnlyList<DropdownSelectorGroup<string>> _forwardingGroups = [];

    private ExchangeOnlineAccountOptions? _forwardingAddressOptions;
    private ExchangeOnlineAccountOptions? _accountsOptions;

    protected override Tabs? Tab => Tabs.MailFlow;

    protected override async Task OnInitializedAsync()
    {
        // The flags are combined bitwise, so a single account query covers contacts, distribution
        // lists and mailboxes.
        _forwardingAddressOptions = ExchangeOnlineAccountOptions.Contacts
                                    | ExchangeOnlineAccountOptions.DistributionLists
                                    | ExchangeOnlineAccountOptions.Mailboxes;
        _accountsOptions = _forwardingAddressOptions | ExchangeOnlineAccountOptions.Mailboxes;

        await base.OnInitializedAsync();
    }

    protected override async Task PrepareData()
    {
        _model = await ExchangeOnlineMailboxController.GetMailboxMailFlow(OrgItemId, Name ?? string.Empty);

        // Replacing null lists with empty ones gives the form bindings and the radio derivation
        // below a list to work with.
        _model.AcceptAccounts ??= [];
        _model.RejectAccounts ??= [];

        if (_forwardingAddressOptions != null)
        {
            var accounts = await ExchangeOnlineMailboxController.GetAccounts(OrgItemId, _forwardingAddressOptions.Value);
            _forwardingGroups = BuildGroups(accounts);
        }

        // An external SMTP address wins over an internal one. If both are set, forwarding is on
        // and the target is External.
        if (!string.IsNullOrEmpty(_model.ForwardingSmtpAddress))
        {
            _enabledForwarding = true;
            _forwardingTargetType = ExchangeOnlineForwardingTargetTypeUi.External;
        }
        else
        {
            // With no SMTP address, forwarding counts as enabled only when an internal address is
            // present.
            _enabledForwarding = !string.IsNullOrEmpty(_model.ForwardingAddress);
            _forwardingTargetType = ExchangeOnlineForwardingTargetTypeUi.Internal;
        }

        // Any entry in the list selects the restricted option. An empty list maps to all senders.
        _acceptMessagesRadioSelectedItem = _model.AcceptAccounts?.Any() == true
            ? AcceptMessagesOption.OnlySendersInTheList
            : AcceptMessagesOption.AllSenders;
        _rejectMessagesRadioSelectedItem = _model.RejectAccounts?.Any() == true
            ? RejectMessagesOption.OnlySendersInTheList
            : RejectMessagesOption.NoSenders;
    }

    private Task HandleSubmit()
    {
        if (_model is null)
            return Task.CompletedTask;

        // Copying to a local gives the lambda the instance that was just checked for null.
        var model = _model;
        return SubmitAsync(() => ExchangeOnlineMailboxController.SetMailboxMailFlow(OrgItemId, Name ?? string.Empty, _enabledForwarding, model));
    }

    private void ForwardingTargetTypeChanged(ExchangeOnlineForwardingTargetTypeUi value)
    {
        _forwardingTargetType = value;

        if (_model is null)
            return;

        // Clearing the other target's address means only the chosen target's address is submitted.
        if (value == ExchangeOnlineForwardingTargetTypeUi.Internal)
            _model.ForwardingSmtpAddress = null;
        else
            _model.ForwardingAddress = null;
    }

    private void AcceptMessagesRadioSelectedItemChanged(AcceptMessagesOption value)
    {
        _acceptMessagesRadioSelectedItem = value;
        // Choosing all senders empties the list, so switching back to the restricted option starts
        // from nothing.
        if (value == AcceptMessagesOption.AllSenders && _model != null)
            _model.AcceptAccounts = [];
    }

    private void RejectMessagesRadioSelectedItemChanged(RejectMessagesOption value)
    {
        _rejectMessagesRadioSelectedItem = value;
        if (value == RejectMessagesOption.NoSenders && _model != null)
            _model.RejectAccounts = [];
    }

    private DropdownSelectorGroup<string>[] BuildGroups(System.Collections.Generic.IEnumerable<ExchangeOnlineAccountUi> accounts)
    {
        // Group labels are localized through this component's resources.
        return ExchangeOnlineAccountSelectorHelper.BuildGroups(accounts, key => LocalizationHelper.Localize<MailFlow>(this, key));
    }
}
