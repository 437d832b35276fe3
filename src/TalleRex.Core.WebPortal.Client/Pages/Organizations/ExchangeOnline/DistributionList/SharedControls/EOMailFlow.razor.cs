/*
 * Code-behind for a Blazor component that edits the mail-flow settings of a distribution list: its
 * forwarding target and the accounts whose messages are accepted or rejected. On initialization it
 * builds the account-picker options and looks up the single forwarding address through the account
 * controller. It then filters the forwarding list into the current selection and picks the accept
 * and reject modes from the model's lists. Edits reach the parent only when ApplyChange is called,
 * which raises the two change callbacks in turn.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls
{
    public partial class EOMailFlow
    {
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public string ForwardingAddress { get; set; }
        /// <summary>
        /// The default empty list lets the loop in initialization run when the parent binds
        /// nothing.
        /// </summary>
        [Parameter] public List<EOAccount> ForwardingAddresses { get; set; } = new();
        [Parameter] public bool DoNotDeleteOnForward { get; set; }

        [Parameter] public EventCallback<List<EOAccount>> ForwardingAddressesChanged { get; set; }

        [Parameter] public EOMailFlowUi Model { get; set; } = new();

        [Parameter] public EventCallback<EOMailFlowUi> ModelChanged { get; set; }


        [Inject] IJSRuntime JS { get; set; }
        [Inject] IExchangeOnlineAccountController AccountController { get; set; }
        [Inject] IconsService Icon{ get; set; }

        // vars
        private EOAccountOptions ForwardingAddressesOptions { get; set; } = new();
        private EOAccountOptions AcceptAccountsOptions { get; set; }
        private EOAccountOptions RejectAccountsOptions { get; set; }

        /// <summary>
        /// Forwarding accounts shown as selected, built only from entries that are non-null and
        /// have a display name.
        /// </summary>
        private EOAccount[] _selection = Array.Empty<EOAccount>();
        private bool _isLoading = true;

        private EOAccountList _accountsListAcceptMessages;
        private EOAccountList _accountsListRejectMessages;

        /// <summary>
        /// Component reference that may still be null during initialization, which is why Reload is
        /// guarded.
        /// </summary>
        private EOAccountSelector _selector;
        /// <summary>
        /// True only when the parent passed a non-empty ForwardingAddress.
        /// </summary>
        private bool _enableForwarding = false;

        // accept messages settings
        private AcceptMessagesType _acceptMessagesTypeSelected;
        // reject messages settings
        private RejectMessagesType _rejectMessagesTypeSelected;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                ForwardingAddressesOptions = GetForwardingAddressesOptions(
                    distributionListsEnabled: true,
                    mailboxesEnabled: true,
                    contactsEnabled: true);

                AcceptAccountsOptions = GetAcceptAccountsOptions(
                    distributionGroupEnabled: true,
                    mailboxesEnabled: true,
                    contactsEnabled: true);

                RejectAccountsOptions = GetRejectAccountsOptions(
                    distributionGroupEnabled: true,
                    mailboxesEnabled: true,
                    contactsEnabled: true);

                // fill in forwarding addresses
                _enableForwarding = !string.IsNullOrEmpty(ForwardingAddress);

                // When forwarding is set, the looked-up account replaces whatever list the parent
                // passed, so a bound list of three accounts becomes a list of one.
                if (_enableForwarding)
                {
                    var forwardingEOAccount = await AccountController.GetAccount(OrgItemId, ForwardingAddress);

                    ForwardingAddresses = new List<EOAccount> { forwardingEOAccount };
                }

                // Null entries and accounts with no display name are dropped; if GetAccount yields
                // null, the selection is empty while _enableForwarding stays true.
                var forwardingAddressesList = new List<EOAccount>();
                foreach (var item in ForwardingAddresses)
                {
                    if (item != null && item.DisplayName != null)
                    {
                        forwardingAddressesList.Add(item);
                    }
                }

                _selection = forwardingAddressesList.ToArray();

                // check accept messages settings
                var acceptAccounts = Model.AcceptAccounts;
                // The mode changes only for a non-empty list; otherwise the field keeps its enum
                // default.
                if (acceptAccounts != null && acceptAccounts.Count > 0)
                {
                    _acceptMessagesTypeSelected = AcceptMessagesType.OnlySelected;
                }

                // reject messages settings
                var rejectAccounts = Model.RejectAccounts;
                // Same rule as for accept: an empty or null reject list leaves the default mode.
                if (rejectAccounts != null && rejectAccounts.Count > 0)
                {
                    _rejectMessagesTypeSelected = RejectMessagesType.Sender;
                }

                // reload accounts
                if (_selector != null)
                {
                    await _selector.Reload(ForwardingAddressesOptions);
                }

                // Reached only if every step above succeeded, so after an exception the component
                // stays in its loading state.
                _isLoading = false;
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // The exception is reported through ErrorHelper and not rethrown, so
                // initialization ends normally.
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Copies each flag into a new EOAccountOptions, so callers choose which account kinds the
        /// picker offers.
        /// </summary>
        private EOAccountOptions GetForwardingAddressesOptions(bool distributionListsEnabled, bool mailboxesEnabled, bool contactsEnabled)
        {
            var result = new EOAccountOptions
            {
                DistributionLists = distributionListsEnabled,
                Mailboxes = mailboxesEnabled,
                Contacts = contactsEnabled
            };

            return result;
        }

        /// <summary>
        /// Same mapping as the forwarding builder; the distribution group flag sets
        /// DistributionLists.
        /// </summary>
        private EOAccountOptions GetAcceptAccountsOptions(bool distributionGroupEnabled, bool mailboxesEnabled, bool contactsEnabled)
        {
            var result = new EOAccountOptions
            {
                DistributionLists = distributionGroupEnabled,
                Mailboxes = mailboxesEnabled,
                Contacts = contactsEnabled
            };

            return result;
        }

        /// <summary>
        /// Identical mapping, kept separate so reject options can be set apart from accept options.
        /// </summary>
        private EOAccountOptions GetRejectAccountsOptions(bool distributionGroupEnabled, bool mailboxesEnabled, bool contactsEnabled)
        {
            var result = new EOAccountOptions
            {
                DistributionLists = distributionGroupEnabled,
                Mailboxes = mailboxesEnabled,
                Contacts = contactsEnabled
            };

            return result;
        }

        /// <summary>
        /// Sends the forwarding list first, then the model; nothing here copies _selection into
        /// ForwardingAddresses, so the parent gets whatever that property holds when this is
        /// called.
        /// </summary>
        public async Task ApplyChange()
        {
            await ForwardingAddressesChanged.InvokeAsync(ForwardingAddresses);
            await ModelChanged.InvokeAsync(Model);
        }
    }
}
