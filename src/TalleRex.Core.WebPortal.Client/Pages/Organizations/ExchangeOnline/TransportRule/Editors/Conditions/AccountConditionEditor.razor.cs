/*
 * Edits a condition that holds a list of accounts, shown as one multi-select EOAccountSelector
 * inside a ConditionContainer. The Accounts array is two-way bound to the parent through
 * AccountsChanged. Selector changes go through OnSelectedAccountChanged and deletion goes through
 * DeleteConditionAsync; both store the array, report it and call NotifyFieldChanged. The selector
 * options are built once at initialization, with mailboxes, public folders, contacts and
 * distribution lists all enabled. This component's own code never sets Accounts to null: it starts
 * empty, deletion resets it to empty, and a null selection is replaced by an empty array.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions
{
    /// <summary>
    /// Page for editing the accounts of a transport rule condition.
    /// </summary>
    public class AccountConditionEditor<T> : ConditionEditorBase<T>
    {
        /// <inheritdoc/>
        [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public EOAccount[] Accounts { get; set; } = Array.Empty<EOAccount>();

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<EOAccount[]> AccountsChanged { get; set; }

        /// <summary>
        /// Built once in OnInitializedAsync and reused on every render, so the selector receives
        /// the same options object each time.
        /// </summary>
        private EOAccountOptions AccountListOptions { get; set; } = new EOAccountOptions();

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            AccountListOptions = GetAccountListOptions(true, true, true, true);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Copies each flag to the matching EOAccountOptions property. The parameter order is
        /// mailboxes, public folders, contacts, distribution groups, which differs from the
        /// assignment order, so callers must follow the parameter list. Passing (true, true, true,
        /// true) enables every account kind.
        /// </summary>
        private static EOAccountOptions GetAccountListOptions(bool loadMailboxes, bool loadPublicFolders, bool loadContacts, bool loadDistributionGroups)
        {
            return new EOAccountOptions()
            {
                DistributionLists = loadDistributionGroups,
                Mailboxes = loadMailboxes,
                Contacts = loadContacts,
                PublicFolders = loadPublicFolders
            };
        }

        /// <inheritdoc/>
        protected override async Task DeleteConditionAsync()
        {
            // Deletion resets Accounts to an empty array, not null. It reports that array before
            // ConditionDeleted, so the parent sees no accounts when it handles the removal.
            Accounts = Array.Empty<EOAccount>();
            await AccountsChanged.InvokeAsync(Accounts);
            NotifyFieldChanged();
            await ConditionDeleted.InvokeAsync();
        }

        private async Task OnSelectedAccountChanged(EOAccount[] accounts)
        {
            // A null selection from the selector becomes an empty array, so both the stored value
            // and the value reported to the parent stay non-null.
            Accounts = accounts ?? Array.Empty<EOAccount>();
            await AccountsChanged.InvokeAsync(Accounts);
            NotifyFieldChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConditionContainer<T>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
            builder.AddComponentParameter(3, "Visible", Visible);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EOAccountSelector>(5);
                content.AddComponentParameter(6, "OrgItemId", OrgItemId);
                content.AddComponentParameter(7, "Options", AccountListOptions);
                // Multiple is true, so the selection is an array of any length, including zero.
                content.AddComponentParameter(8, "Multiple", true);
                content.AddComponentParameter(9, "SelectedAccounts", Accounts);
                content.AddComponentParameter(10, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, OnSelectedAccountChanged));
                content.AddComponentParameter(11, "Class", "w-100");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
