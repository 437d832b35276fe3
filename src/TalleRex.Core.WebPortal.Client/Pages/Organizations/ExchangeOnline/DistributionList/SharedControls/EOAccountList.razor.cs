/*
 * Lets a user pick Exchange Online accounts in a selector, add them to a bound account list and
 * remove rows chosen in a table. Picks from the selector land in _toBeAdded through its change
 * callback. AddSelection resolves them against the selector's full account set, merges the new
 * ones into Accounts, raises AccountsChanged and reloads the table. Rows checked in the table go
 * to _toBeRemoved, which RemoveSelection uses to filter Accounts. Each button is disabled while
 * its pending array is empty.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls
{
    public class EOAccountList : ComponentBase
    {
        [Parameter]
        public int OrgItemId { get; set; }
        [Inject]
        private IconsService I { get; set; }
        [Parameter]
        public EOAccountOptions Options { get; set; }=new();
        [Parameter]
        public List<EOAccount> Accounts { get; set; } = new List<EOAccount>();
        [Parameter]
        public EventCallback<List<EOAccount>> AccountsChanged { get; set; }
        /// <summary>
        /// Passed on to the selector as its ExcludeAccounts, separately from Accounts, which goes
        /// in as DisabledAccounts.
        /// </summary>
        [Parameter]
        public List<EOAccount>? ExcludeAccounts { get; set; }
        private ISimpleTable? _table;
        private EOAccountSelector? _selector;
        /// <summary>
        /// Pending picks written by the selector's SelectedAccountsChanged callback, cleared after
        /// each add.
        /// </summary>
        private EOAccount[] _toBeAdded = [];
        /// <summary>
        /// Rows currently checked in the table, cleared after each remove.
        /// </summary>
        private EOAccount[] _toBeRemoved = [];

        private async Task AddSelection()
        {
            // The selector reference is captured during rendering, so before that this falls back
            // to an empty set and nothing gets added.
            var allAccounts = _selector?.GetAllAccounts() ?? Enumerable.Empty<EOAccount>();
            // Each pick maps to the first selector account with the same group type and either the
            // same e-mail or the same display name. For example, a pick with a different e-mail
            // but the same name in the same group still resolves. Picks with no match are dropped.
            var toBeAdded = _toBeAdded
                .Select(x => allAccounts.FirstOrDefault(a =>
                    a.SelectorGroupType == x.SelectorGroupType &&
                    (a.PrimaryEmailAddress == x.PrimaryEmailAddress || a.DisplayName == x.DisplayName)))
                .Where(x => x != null)
                .ToList()
                .Select(x => x!);
            // Works on a copy so the caller's list is replaced, not mutated; a null list starts
            // empty.
            var merged = Accounts?.ToList() ?? new List<EOAccount>();
            foreach (var account in toBeAdded)
            {
                // Skips an account already present by equality, or one sharing a real e-mail with
                // an existing entry, compared ignoring case.
                if (!merged.Contains(account) && !merged.Any(a => IsSameRecipient(a, account)))
                {
                    merged.Add(account);
                }
            }

            Accounts = merged;
            if (AccountsChanged.HasDelegate)
            {
                await AccountsChanged.InvokeAsync(Accounts);
            }
            // Emptying the picks disables the Add button on the next render.
            _toBeAdded = [];
            // Forces the table to call its Data delegate again, which reads the new Accounts.
            _table?.Reload(true);
        }

        private static bool IsSameRecipient(EOAccount first, EOAccount second)
        {
            return HasEmail(first) && HasEmail(second) &&
                   string.Equals(first.PrimaryEmailAddress, second.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null, empty and a lone "-" all count as having no address.
        /// </summary>
        private static bool HasEmail(EOAccount account)
        {
            return !string.IsNullOrEmpty(account.PrimaryEmailAddress) && account.PrimaryEmailAddress != "-";
        }

        /// <summary>
        /// Only records the selection; the Delete button's Disabled state picks it up on the next
        /// render.
        /// </summary>
        private void OnTableSelectionChanged(EOAccount[] selectedItems)
        {
            _toBeRemoved = selectedItems;
        }

        private async Task RemoveSelection()
        {
            // Rows with an e-mail are matched by group type and exact, case-sensitive e-mail, and
            // every entry sharing both values is removed. Rows without an e-mail are matched only
            // as the selected instance itself.
            Accounts = Accounts.Where(account =>
                !_toBeRemoved.Any(x => ReferenceEquals(x, account) || (HasEmail(x) && x.SelectorGroupType == account.SelectorGroupType && x.PrimaryEmailAddress == account.PrimaryEmailAddress))).ToList();
            // Unlike AddSelection, this raises AccountsChanged without checking HasDelegate first.
            await AccountsChanged.InvokeAsync(Accounts);
            _toBeRemoved = [];
            _table?.Reload(true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", "mb-3");
            // First group: the account selector followed by its Add button.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(selectorGroup =>
            {
                selectorGroup.OpenComponent<EOAccountSelector>(3);
                selectorGroup.AddComponentParameter(4, "Class", "mb-3");
                selectorGroup.AddComponentParameter(5, "OrgItemId", OrgItemId);
                selectorGroup.AddComponentParameter(6, "Options", Options);
                selectorGroup.AddComponentParameter(7, "Multiple", true);
                selectorGroup.AddComponentParameter(8, "DisabledAccounts", (IEnumerable<EOAccount>)Accounts);
                selectorGroup.AddComponentParameter(9, "ExcludeAccounts", (IEnumerable<EOAccount>?)ExcludeAccounts);
                selectorGroup.AddComponentParameter(10, "SelectedAccounts", _toBeAdded);
                selectorGroup.AddComponentParameter(11, "SelectedAccountsChanged",
                    EventCallback.Factory.Create<EOAccount[]>(this, value => _toBeAdded = value));
                // Gives AddSelection access to GetAllAccounts on the rendered selector.
                selectorGroup.AddComponentReferenceCapture(12, value => _selector = (EOAccountSelector)value);
                selectorGroup.CloseComponent();

                selectorGroup.OpenComponent<Button>(13);
                selectorGroup.AddComponentParameter(14, "Style", ButtonStyle.Primary);
                // Enabled only while the selector has at least one pending pick.
                selectorGroup.AddComponentParameter(15, "Disabled", !_toBeAdded.Any());
                selectorGroup.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, AddSelection));
                selectorGroup.AddComponentParameter(17, "IconClass", I.Class(IconUi.Add, IconSize.Small));
                selectorGroup.AddAttribute(18, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(19, LocalizationHelper.Localize(this, "Button_Add", null))));
                selectorGroup.CloseComponent();
            }));
            builder.CloseComponent();

            // The table and its Delete button render only when Accounts is not null.
            if (Accounts != null)
            {
                builder.OpenComponent<FormGroup>(20);
                builder.AddAttribute(21, "ChildContent", (RenderFragment)(tableGroup =>
                {
                    tableGroup.OpenComponent<SimpleTable<EOAccount>>(22);
                    // The lambda reads Accounts on each call rather than capturing a snapshot, so
                    // a Reload reflects later replacements of the list.
                    tableGroup.AddComponentParameter(23, "Data", new Func<Task<EOAccount[]>>(() => Task.FromResult(Accounts.ToArray())));
                    tableGroup.AddComponentParameter(24, "ShowColumnVisibility", false);
                    tableGroup.AddComponentParameter(25, "ShowInPanel", false);
                    tableGroup.AddComponentParameter(26, "ShowPager", false);
                    tableGroup.AddComponentParameter(27, "ShowPageSize", false);
                    // Row selection drives OnTableSelectionChanged, which sets what the Delete
                    // button removes.
                    tableGroup.AddComponentParameter(28, "Selectable", true);
                    tableGroup.AddComponentParameter(29, "OnSelectedChanged",
                        EventCallback.Factory.Create<EOAccount[]>(this, OnTableSelectionChanged));
                    tableGroup.AddAttribute(30, "Columns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<SimpleColumn<EOAccount>>(31);
                        columns.AddComponentParameter(33, "Field", (Expression<Func<EOAccount, object>>)(x => x.DisplayName));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<EOAccount>>(34);
                        columns.AddComponentParameter(36, "Field", (Expression<Func<EOAccount, object>>)(x => x.PrimaryEmailAddress));
                        columns.CloseComponent();
                    }));
                    // Captured so AddSelection and RemoveSelection can reload the table after
                    // changing Accounts.
                    tableGroup.AddComponentReferenceCapture(37, value => _table = (ISimpleTable)value);
                    tableGroup.CloseComponent();

                    tableGroup.OpenComponent<Button>(38);
                    tableGroup.AddComponentParameter(39, "Style", ButtonStyle.Danger);
                    // Enabled only while at least one table row is checked.
                    tableGroup.AddComponentParameter(40, "Disabled", !_toBeRemoved.Any());
                    tableGroup.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, RemoveSelection));
                    tableGroup.AddComponentParameter(42, "IconClass", I.Class(IconUi.Delete, IconSize.Small));
                    tableGroup.AddAttribute(43, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(44, LocalizationHelper.Localize(this, "Button_Delete", null))));
                    tableGroup.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}
