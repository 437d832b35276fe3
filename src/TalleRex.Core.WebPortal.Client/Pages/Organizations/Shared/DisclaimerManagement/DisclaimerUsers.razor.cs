/*
 * Blazor component for choosing which mailboxes a disclaimer applies to. On initialization it
 * loads every mailbox of the organization item from either the Exchange Online or the Exchange
 * Server controller. It then builds a working list from the accounts already tied to this
 * disclaimer. A multi-select picker adds mailboxes to that list, and a table with per-row and bulk
 * removal (each confirmed through JsHelper.Confirm) edits it in memory. Nothing is sent until the
 * surrounding EditDisclaimer form submits; the list's account ids are then packed into a model and
 * handed to SubmitAction inside BackgroundActions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using IconButton = TalleRex.Core.WebPortal.Client.Shared.FormControls.IconButton;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

public class DisclaimerUsers : ComponentBase
{
    /// <summary>
    /// Working list of assigned mailboxes. It is the table's data source and the source of the
    /// model's AccountIds, and it changes only in memory until submit.
    /// </summary>
    private List<DisclaimerMailboxUi> _usersWithDisclaimer = new();
    /// <summary>
    /// Account ids currently chosen in the picker, bound two-way through SelectedValues and cleared
    /// after each add.
    /// </summary>
    private int[] _accountIdsToAdd = [];
    /// <summary>
    /// Ids returned by GetOrganizationAccountsWithDisclaimer, loaded once at initialization and
    /// used only to disable picker items.
    /// </summary>
    private int[] _accountsWithDisclaimer = [];
    /// <summary>
    /// Every mailbox of the organization item, mapped to DisclaimerMailboxUi. Both the initial list
    /// and AddUsersAsync look mailboxes up here by AccountId.
    /// </summary>
    private DisclaimerMailboxUi[] _mailboxes = [];

    /// <summary>
    /// Blazor can render before OnInitializedAsync completes, so Model may be passed as null on the
    /// first render; PopulateModel sets it afterwards.
    /// </summary>
    private ExchangeDisclaimerUsersUi? _model;
    /// <summary>
    /// Set by the reference capture during rendering and used by refresh, bulk removal and the
    /// delete button's Disabled state.
    /// </summary>
    private SimpleTable<DisclaimerMailboxUi> _table = null!;

    [Parameter]
    public int DisclaimerId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public Control RedirectControl { get; set; }

    [Parameter]
    public Control SettingsControl { get; set; }

    [Parameter]
    public Control UsersControl { get; set; }

    /// <summary>
    /// Chooses which controller PopulateMailboxes asks for mailboxes.
    /// </summary>
    [Parameter]
    public bool ExchangeOnline { get; set; }

    /// <summary>
    /// Receives the model on submit; when null, SubmitAsync does nothing.
    /// </summary>
    [Parameter]
    public Func<ExchangeDisclaimerUsersUi, Task>? SubmitAction { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; } = null!;

    [Inject]
    private IExchangeServerMailboxController ExchangeServerController { get; set; } = null!;

    [Inject]
    private IExchangeOnlineMailboxController ExchangeOnlineController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Mailboxes must be loaded first because the initial list is filtered out of _mailboxes.
        await PopulateMailboxes();

        var accountsWithDisclaimer = await SignatureController.GetOrganizationAccountsByDisclaimerId(OrgItemId, DisclaimerId);
        _accountsWithDisclaimer = await SignatureController.GetOrganizationAccountsWithDisclaimer(OrgItemId);
        
        // Accounts tied to the disclaimer that have no matching mailbox are dropped here, so they
        // are also left out of the submitted AccountIds.
        _usersWithDisclaimer = _mailboxes.Where(u => accountsWithDisclaimer.Contains(u.AccountId)).ToList();
        PopulateModel();
    }

    private async Task PopulateMailboxes()
    {
        if (ExchangeOnline)
        {
            var mailboxes = await ExchangeOnlineController.GetMailboxesByItemId(OrgItemId);
            // Both branches map to the same three fields, so the rest of the component does not
            // depend on the mailbox source.
            _mailboxes = mailboxes.Select(s => new DisclaimerMailboxUi
            {
                DisplayName = s.DisplayName, 
                AccountId = s.AccountId, 
                UserPrincipalName = s.UserPrincipalName
            }).ToArray();
        }
        else
        {
            var mailboxes = await ExchangeServerController.GetExchangeMailboxes(OrgItemId);
            _mailboxes = mailboxes.Select(s => new DisclaimerMailboxUi
            {
                DisplayName = s.DisplayName, 
                AccountId = s.AccountId, 
                UserPrincipalName = s.UserPrincipalName
            }).ToArray();
        }
    }

    private Select2Item[] GetMailboxes()
    {
        if (_mailboxes.Length == 0)
            return [];

        // Text is the display name followed by the user principal name in parentheses. Value is
        // the AccountId as an invariant-culture string.
        return _mailboxes.Select(x => new Select2Item
        {
            Value = x.AccountId.ToString(CultureInfo.InvariantCulture),
            Text = $"{x.DisplayName} ({x.UserPrincipalName})",
            Disabled = SelectItemShouldBeDisabled(x)
        }).ToArray();
    }

    private async Task RemoveSelectedUsersAsync()
    {
        var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<DisclaimerUsers>(this, "Message.ConfirmRemoveUsers"));
        if (confirm)
        {
            // Removes from the in-memory list only; the table keeps showing old rows until
            // RefreshTable reloads it.
            foreach (var item in _table.Selected)
                _usersWithDisclaimer.Remove(item);

            await RefreshTable();
        }
    }
    
    private async Task RemoveUserAsync(DisclaimerMailboxUi user)
    {
        // The row is removed only after the user confirms; cancelling leaves the list and table
        // unchanged.
        var confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<DisclaimerUsers>(this, "Message.ConfirmRemoveUser"));
        if (confirm)
        {
            _usersWithDisclaimer.Remove(user);
            await RefreshTable();
        }
    }

    private async Task AddUsersAsync()
    {
        // First throws if an id has no mailbox. Picker values are built from _mailboxes, so each
        // selected id is expected to match. Select is lazy and is evaluated by AddRange.
        var users = _accountIdsToAdd.Select(x => _mailboxes.First(u => u.AccountId == x));
        _usersWithDisclaimer.AddRange(users);
        // Clearing the array also empties the picker on the next render through SelectedValues.
        _accountIdsToAdd = [];
        await RefreshTable();
    }

    private async Task RefreshTable()
    {
        // Reload makes the table call its Data delegate again, which snapshots the current list.
        await _table.Reload();
    }

    private bool SelectItemShouldBeDisabled(DisclaimerMailboxUi user)
    {
        // An item is disabled if its account was in the disclaimer set loaded at startup or is
        // already in the working list. The startup set is never refreshed, so removing such an
        // account from the list does not re-enable it here.
        return _accountsWithDisclaimer.Contains(user.AccountId) || Array.Exists(_usersWithDisclaimer.ToArray(), u => u.AccountId == user.AccountId);
    }

    private async Task SubmitAsync()
    {
        // Rebuilt so the submitted ids reflect every add and remove since initialization.
        PopulateModel();
        if (SubmitAction != null)
        {
            // Runs the callback with localized start, success and error messages.
            await BackgroundActions.RunActionAsync(async () =>
            {
                // PopulateModel has just assigned _model, so the empty-model fallback applies only
                // if that assignment is skipped.
                await SubmitAction(_model ?? new ExchangeDisclaimerUsersUi());
            },
            LocalizationHelper.Localize<DisclaimerUsers>(this, "Init.UpdateUsers"),
            LocalizationHelper.Localize<DisclaimerUsers>(this, "Success.UpdateUsers"),
            LocalizationHelper.Localize<DisclaimerUsers>(this, "Error.UpdateUsers")
            );
        }
    }

    private void PopulateModel()
    {
        _model = new ExchangeDisclaimerUsersUi
        {
            OrgItemId = OrgItemId, 
            DisclaimerId = DisclaimerId, 
            AccountIds = _usersWithDisclaimer.Select(u => u.AccountId).ToArray()
        };
    }

    /// <summary>
    /// The sequence numbers are fixed per frame, and Blazor's diffing relies on them staying
    /// stable. New frames need numbers that do not reuse existing ones in the same block.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditDisclaimer<ExchangeDisclaimerUsersUi>>(0);
        builder.AddComponentParameter(1, "Model", _model);
        // EditDisclaimer calls SubmitAsync only after its form validates.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "UsersControl", UsersControl);
        builder.AddComponentParameter(6, "CurrentTab", EditTabs.Users);
        builder.AddComponentParameter(7, "RedirectControl", RedirectControl);
        builder.AddComponentParameter(8, "DisclaimerId", DisclaimerId);
        builder.AddComponentParameter(9, "SettingsControl", SettingsControl);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<FormGroup>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)BuildUserPicker);
            content.CloseComponent();

            content.OpenComponent<SimpleTable<DisclaimerMailboxUi>>(2);
            content.AddComponentParameter(3, "ShowInPanel", false);
            // Each call returns a fresh array copy of the list, so edits appear only after Reload.
            content.AddComponentParameter(4, "Data", (Func<Task<DisclaimerMailboxUi[]>>)(() => Task.FromResult(_usersWithDisclaimer.ToArray())));
            content.AddComponentParameter(5, "DefaultOrderByAsc", (Expression<Func<DisclaimerMailboxUi, object>>)(x => x.DisplayName));
            content.AddComponentParameter(6, "Selectable", true);
            content.AddAttribute(7, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(0);
                actions.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, RemoveSelectedUsersAsync));
                // Computed from _table.Selected each time the actions bar renders, which requires
                // _table to have been captured already.
                actions.AddComponentParameter(2, "Disabled", !_table.Selected.Any());
                actions.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(0, LocalizationHelper.Localize<DisclaimerUsers>(this, "Button.DeleteUsers"))));
                actions.CloseComponent();
            }));
            content.AddAttribute(8, "Columns", (RenderFragment)BuildColumns);
            // The cast is needed because the capture callback receives the component as object.
            content.AddComponentReferenceCapture(9, value => _table = (SimpleTable<DisclaimerMailboxUi>)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildUserPicker(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingContentWrapper>(0);
        builder.AddAttribute(1, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<Select2<Select2Item, int>>(0);
            // GetMailboxes is called on every render, so the disabled flags follow the current
            // working list.
            body.AddComponentParameter(1, "Items", GetMailboxes());
            body.AddComponentParameter(2, "PlaceHolder", LocalizationHelper.Localize<DisclaimerUsers>(this, "Placeholder.SelectUsers"));
            body.AddComponentParameter(3, "AllowClear", false);
            body.AddComponentParameter(4, "Multiple", true);
            body.AddComponentParameter(5, "Class", "w-75 flex-grow-1");
            body.AddComponentParameter(6, "SelectedValues", _accountIdsToAdd);
            // Stores the picker's selection so AddUsersAsync can resolve it to mailboxes.
            body.AddComponentParameter(7, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, (int[] value) => { _accountIdsToAdd = value; }));
            body.CloseComponent();
        }));
        builder.AddAttribute(2, "TrailingContent", (RenderFragment)(trailing =>
        {
            trailing.OpenComponent<Button>(0);
            trailing.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, AddUsersAsync));
            trailing.AddComponentParameter(2, "Style", ButtonStyle.Primary);
            trailing.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
                text.AddContent(0, LocalizationHelper.Localize<DisclaimerUsers>(this, "Button.AddUser"))));
            trailing.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DisclaimerMailboxUi>>(0);
        // Only the display-name column is sortable and filterable, and it matches the table's
        // default ascending order.
        builder.AddComponentParameter(1, "Field", (Expression<Func<DisclaimerMailboxUi, object>>)(x => x.DisplayName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Filterable", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment<DisclaimerMailboxUi>)(context => text =>
            text.AddContent(0, context.DisplayName)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DisclaimerMailboxUi>>(5);
        builder.AddComponentParameter(6, "Field", (Expression<Func<DisclaimerMailboxUi, object>>)(x => x.UserPrincipalName));
        builder.AddComponentParameter(7, "Sortable", false);
        builder.AddComponentParameter(8, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DisclaimerMailboxUi>>(9);
        // The last column has no Field and renders only a trash button for each row.
        builder.AddAttribute(10, "ChildContent", (RenderFragment<DisclaimerMailboxUi>)(context => cell =>
        {
            cell.OpenComponent<IconButton>(0);
            cell.AddComponentParameter(1, "Icon", (IconUi?)IconUi.Trash);
            // The lambda captures this row's item, so the button removes that mailbox after
            // confirmation.
            cell.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create(this, () => RemoveUserAsync(context)));
            cell.AddComponentParameter(3, "Title", LocalizationHelper.Localize<DisclaimerUsers>(this, "Label.Remove"));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
