/*
 * Blazor component for editing a group's list of accounts, with a multi-select account picker and
 * Add button, a header showing the member count and a Delete selected button, and a selectable
 * table with a delete button on each row. The picker writes chosen account names into _toBeAdded,
 * and AddSelection resolves them against the picker's full account list before merging them into
 * Accounts. Removals ask for confirmation through JavaScript first. Every edit made here goes
 * through SetAccounts, which replaces Accounts, clears the table selection, raises AccountsChanged
 * and reloads the table.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Components;

public class GroupAccountsEditor : ComponentBase
{
    /// <summary>
    /// Account names picked in the selector but not yet added, kept in sync through
    /// SelectedValuesChanged; an empty array keeps the Add button disabled.
    /// </summary>
    private string[] _toBeAdded = [];
    /// <summary>
    /// Captured table reference, null until the first render, which is why SetAccounts calls Reload
    /// through a null check.
    /// </summary>
    private ISimpleTable _table;
    /// <summary>
    /// Captured selector reference; AddSelection reads its full account list to turn picked names
    /// back into account objects.
    /// </summary>
    private AccountsSelector _selector;
    /// <summary>
    /// Rows currently checked in the table; they drive the Delete selected button and
    /// RemoveSelected, and SetAccounts resets them after each edit.
    /// </summary>
    private ExchangeAccountUi[] _selected = [];

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public ExchangeAccountOptions Options { get; set; } = new();

    /// <summary>
    /// Current members; edits assign a new list instead of changing this one, so a parent sees them
    /// only through AccountsChanged.
    /// </summary>
    [Parameter]
    public List<ExchangeAccountUi> Accounts { get; set; } = [];

    [Parameter]
    public EventCallback<List<ExchangeAccountUi>> AccountsChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public ExchangeAccountUi Self { get; set; }

    [Parameter, EditorRequired]
    public string AddLabel { get; set; } = string.Empty;

    [Parameter, EditorRequired]
    public string TableTitle { get; set; } = string.Empty;

    [Parameter, EditorRequired]
    public string EmptyTitle { get; set; } = string.Empty;

    [Parameter, EditorRequired]
    public string EmptyHint { get; set; } = string.Empty;

    /// <summary>
    /// Format string for removing one account; {0} receives that account's display name.
    /// </summary>
    [Parameter, EditorRequired]
    public string ConfirmRemove { get; set; } = string.Empty;

    /// <summary>
    /// Format string for removing several accounts; {0} receives how many are being removed.
    /// </summary>
    [Parameter, EditorRequired]
    public string ConfirmRemoveSelected { get; set; } = string.Empty;

    [Inject]
    private IconsService Icons { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    /// <summary>
    /// Current members plus Self, when set, are passed to the selector as disabled so they cannot
    /// be picked again; the sequence is rebuilt on each render.
    /// </summary>
    private IEnumerable<ExchangeAccountUi> DisabledAccounts => Self == null ? Accounts : Accounts.Append(Self);

    /// <summary>
    /// Sequence numbers are fixed literals because Blazor's diffing matches frames by them; keep
    /// them unique and increasing within each builder when inserting frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group-accounts");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "group-accounts-add");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "group-accounts-picker");
        builder.OpenElement(6, "label");
        builder.AddAttribute(7, "class", "form-label");
        builder.AddContent(8, AddLabel);
        builder.CloseElement();

        builder.OpenComponent<AccountsSelector>(9);
        builder.AddComponentParameter(10, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(11, "Options", Options);
        builder.AddComponentParameter(12, "Multiple", true);
        builder.AddComponentParameter(13, "DisabledAccounts", DisabledAccounts);
        builder.AddComponentParameter(14, "Class", "styled-as-input");
        builder.AddComponentParameter(15, "Disabled", Disabled);
        // Two-way binding: the callback only stores the new names, and because it is created with
        // this component as receiver, the component re-renders and the Add button's Disabled state
        // is reevaluated.
        builder.AddComponentParameter(16, "SelectedValues", _toBeAdded);
        builder.AddComponentParameter(17, "SelectedValuesChanged",
            EventCallback.Factory.Create<string[]>(this, (string[] value) => { _toBeAdded = value; }));
        builder.AddComponentReferenceCapture(18, component => _selector = (AccountsSelector)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<Button>(19);
        builder.AddComponentParameter(20, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(21, "Class", "group-accounts-add-btn");
        builder.AddComponentParameter(22, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(23, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
        // Add stays disabled until at least one account name has been picked.
        builder.AddComponentParameter(24, "Disabled", Disabled || !_toBeAdded.Any());
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, AddSelection));
        builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("Add"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "group-accounts-table-header");
        builder.OpenElement(29, "span");
        builder.AddAttribute(30, "class", "group-accounts-table-title");
        builder.AddContent(31, TableTitle);
        builder.AddContent(32, " ");
        builder.OpenElement(33, "span");
        builder.AddAttribute(34, "class", "group-accounts-count");
        builder.AddContent(35, Accounts.Count);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Button>(36);
        builder.AddComponentParameter(37, "Style", ButtonStyle.Danger);
        builder.AddComponentParameter(38, "Class", "group-accounts-delete-selected");
        builder.AddComponentParameter(39, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(40, "IconClass", Icons.Class(IconUi.Trash, IconSize.Small));
        // Delete selected stays disabled while no table rows are checked.
        builder.AddComponentParameter(41, "Disabled", Disabled || _selected.Length == 0);
        builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create(this, RemoveSelected));
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content => content.AddContent(0, this.Localize("DeleteSelected"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "group-accounts-table");
        builder.OpenComponent<SimpleTable<ExchangeAccountUi>>(46);
        // The delegate returns a snapshot array of Accounts at the moment it is called, so after
        // SetAccounts replaces the list, Reload lets the table fetch the new one through it.
        builder.AddComponentParameter(47, "Data", new Func<Task<ExchangeAccountUi[]>>(() => Task.FromResult(Accounts.ToArray())));
        builder.AddComponentParameter(48, "ShowColumnVisibility", false);
        builder.AddComponentParameter(49, "ShowInPanel", false);
        builder.AddComponentParameter(50, "ShowPager", false);
        builder.AddComponentParameter(51, "ShowPageSize", false);
        builder.AddComponentParameter(52, "Selectable", true);
        // Receiving the selection with this component as receiver re-renders it, which updates the
        // Delete selected button.
        builder.AddComponentParameter(53, "OnSelectedChanged", EventCallback.Factory.Create<ExchangeAccountUi[]>(this, OnSelectedChanged));
        builder.AddComponentParameter(54, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentParameter(55, "EmptyTemplate", (RenderFragment)BuildEmptyTemplate);
        builder.AddComponentReferenceCapture(56, component => _table = (ISimpleTable)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Defines four columns; the first three bind a Field expression to an account property, while
    /// the Actions column has no Field and is marked not sortable.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<ExchangeAccountUi, object>>)(x => x.DisplayName));
        builder.AddComponentParameter(2, "Title", this.Localize("DisplayName"));
        builder.AddComponentParameter(3, "Width", (int?)140);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<ExchangeAccountUi>)(account => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "group-accounts-name");
            cell.AddContent(2, account.DisplayName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(5);
        builder.AddComponentParameter(6, "Field", (Expression<Func<ExchangeAccountUi, object>>)(x => x.PrimaryEmailAddress));
        builder.AddComponentParameter(7, "Title", this.Localize("EmailAddress"));
        builder.AddComponentParameter(8, "Width", (int?)260);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment<ExchangeAccountUi>)(account => cell =>
        {
            // A null or empty address shows a muted dash instead of an empty cell.
            if (string.IsNullOrEmpty(account.PrimaryEmailAddress))
            {
                cell.AddMarkupContent(0, "<span class=\"group-accounts-muted\">—</span>");
                return;
            }

            cell.OpenElement(1, "span");
            cell.AddAttribute(2, "class", "group-accounts-nowrap");
            cell.AddContent(3, account.PrimaryEmailAddress);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(10);
        builder.AddComponentParameter(11, "Field", (Expression<Func<ExchangeAccountUi, object>>)(x => x.AccountType));
        builder.AddComponentParameter(12, "Title", this.Localize("Type"));
        builder.AddComponentParameter(13, "Width", (int?)180);
        builder.AddComponentParameter(14, "MinWidth", (int?)140);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment<ExchangeAccountUi>)(account => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "group-accounts-nowrap");
            // The raw account type is mapped to its display type and localized before it is shown.
            cell.AddContent(2, account.AccountType.ToDisplayAccountType().Localize());
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(16);
        builder.AddComponentParameter(17, "Title", this.Localize("Actions"));
        builder.AddComponentParameter(18, "Width", (int?)72);
        builder.AddComponentParameter(19, "MinWidth", (int?)72);
        builder.AddComponentParameter(20, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(21, "Sortable", false);
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment<ExchangeAccountUi>)(account => cell =>
        {
            cell.OpenComponent<Button>(0);
            cell.AddComponentParameter(1, "Style", ButtonStyle.Danger);
            cell.AddComponentParameter(2, "Class", "group-accounts-row-delete");
            cell.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.Write);
            cell.AddComponentParameter(4, "Disabled", Disabled);
            cell.AddComponentParameter(5, "IconClass", Icons.Class(IconUi.Trash, IconSize.Small));
            cell.AddComponentParameter(6, "title", this.Localize("Remove"));
            cell.AddComponentParameter(7, "aria-label", this.Localize("Remove"));
            // The lambda captures this row's account, so each button removes only its own row;
            // going through Remove passes a one-element array, which gives the single-account
            // confirmation text.
            cell.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, () => Remove(account)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Content given to the table as its EmptyTemplate, showing EmptyTitle and EmptyHint with an
    /// illustration.
    /// </summary>
    private void BuildEmptyTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "group-accounts-empty");
        builder.AddAttribute(2, "role", "status");
        builder.AddMarkupContent(3, "<img src=\"img/ufo-empty-state.svg\" alt>");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "group-accounts-empty-title");
        builder.AddContent(6, EmptyTitle);
        builder.CloseElement();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "group-accounts-empty-hint");
        builder.AddContent(9, EmptyHint);
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task AddSelection()
    {
        // Before the selector is captured the lookup list is empty, so nothing is added, but
        // SetAccounts still runs and re-sorts the existing list.
        var all = _selector?.GetAllAccounts() ?? [];

        // Each picked name is matched on AccountName, the first match wins, and names with no
        // match are dropped.
        var selected = _toBeAdded
            .Select(name => all.FirstOrDefault(a => a.AccountName == name))
            .Where(a => a != null)
            .Select(a => a);

        // Union with the comparer skips picked accounts that are already members and any
        // duplicates, then the result is sorted by DisplayName; for example members [B, C] plus
        // picked [A, C] become [A, B, C].
        await SetAccounts(Accounts
            .Union(selected, new ExchangeAccountUiComparer())
            .OrderBy(a => a.DisplayName)
            .ToList());

        // The picker is cleared only after the parent has been notified and the table reloaded,
        // which disables the Add button again.
        _toBeAdded = [];
    }

    private Task Remove(ExchangeAccountUi account) => RemoveAccounts([account]);

    private Task RemoveSelected() => RemoveAccounts(_selected);

    /// <summary>
    /// An empty array returns at once without showing a prompt, which covers Delete selected with
    /// nothing checked.
    /// </summary>
    private async Task RemoveAccounts(ExchangeAccountUi[] accounts)
    {
        if (accounts.Length == 0)
            return;

        // One account gives ConfirmRemove with its name, and several give ConfirmRemoveSelected
        // with the count, for example 3 selected rows give the message formatted with 3.
        var message = accounts.Length == 1
            ? string.Format(ConfirmRemove, accounts[0].DisplayName)
            : string.Format(ConfirmRemoveSelected, accounts.Length);

        // If the user cancels the confirmation, Accounts and the selection stay unchanged.
        if (!await JsHelper.Confirm(JS, message))
            return;

        // Matching uses the comparer rather than reference equality, so accounts the comparer
        // treats as equal are removed even when they are different instances from the table rows.
        var comparer = new ExchangeAccountUiComparer();
        await SetAccounts(Accounts.Where(a => !accounts.Contains(a, comparer)).ToList());
    }

    /// <summary>
    /// Only stores the table's current selection; RemoveSelected reads it later.
    /// </summary>
    private void OnSelectedChanged(ExchangeAccountUi[] selected) => _selected = selected;

    private async Task SetAccounts(List<ExchangeAccountUi> accounts)
    {
        // Accounts is assigned first so the event passes the new list and the table reload reads
        // it through the Data delegate.
        Accounts = accounts;
        // The selection is cleared because it may still hold rows that were just removed, which
        // would otherwise keep Delete selected enabled for accounts that are gone.
        _selected = [];

        // Without a bound handler, the new list stays only in this component's parameter property.
        if (AccountsChanged.HasDelegate)
        {
            await AccountsChanged.InvokeAsync(Accounts);
        }

        _table?.Reload();
    }
}
