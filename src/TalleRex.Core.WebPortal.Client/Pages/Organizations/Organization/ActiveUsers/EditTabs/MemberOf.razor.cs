/*
 * Shows and edits which accounts a user is a member of within one organization item, building its
 * whole UI by hand in BuildRenderTree. On initialization it loads the user's current memberships
 * and options, then the candidate accounts for those options, and derives the grouped dropdown
 * choices from candidates not already in the working list. Adding and removing only change the
 * in-memory Model list and then rebuild the dropdown and reload the table. Nothing is persisted
 * until the form is submitted: HandleSubmit sends the whole list with the loaded options, then
 * reloads everything from the server.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

/// <summary>
/// The three query-string values accountId, orgItemId and packageId fill the matching parameters,
/// and Authorize requires an authenticated user.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/user-member-of")]
[Authorize]
public class MemberOf : ComponentBase
{
    /// <summary>
    /// Serves the member-of data, the candidate account list and the save call.
    /// </summary>
    [Inject]
    protected IExchangeAccountController Controller { get; set; }


    [Inject]
    protected IJSRuntime Js { get; set; }


    [Inject]
    protected NavigationManager NavigationManager { get; set; }


    /// <summary>
    /// Its Defaults value is awaited once during initialization; the resulting UserId is used only
    /// to build the Save and Exit target URL.
    /// </summary>
    [Inject]
    protected MenuSingleton Menu { get; set; }


    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }


    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }


    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }


    /// <summary>
    /// Working membership list. It is null until the first load ends, and both render methods show
    /// a spinner while it is null. LoadData sets it to an empty list on a failed first load so the
    /// page can still render.
    /// </summary>
    private List<ExchangeAccountUi> Model { get; set; }


    /// <summary>
    /// True only while HandleSubmit runs; it drives the loading state of whichever submit button
    /// was pressed.
    /// </summary>
    private bool _isUpdating;


    /// <summary>
    /// Captured from the rendered SubmitButtonsPanel; it reports whether the submit came from Save
    /// and Exit.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel;


    private MenuDefaults _menuDefaults;


    /// <summary>
    /// Taken from the member-of response, passed to GetAccounts and sent back unchanged on save.
    /// </summary>
    private ExchangeAccountOptions _options;


    /// <summary>
    /// Captured reference used to reload the table after edits; it stays null until the table first
    /// renders, which is why every call uses the null-conditional operator.
    /// </summary>
    private ISimpleTable _table;


    /// <summary>
    /// AccountName chosen in the dropdown; null means nothing is chosen, which disables the Add
    /// button.
    /// </summary>
    private string _selectedAccountName;


    /// <summary>
    /// Every candidate returned by GetAccounts; it is the source of the dropdown options and the
    /// lookup for AddSelection.
    /// </summary>
    private ExchangeAccountUi[] _allAccounts = [];


    private DropdownSelectorGroup<string>[] _availableGroups = [];


    /// <summary>
    /// Rows currently ticked in the table, waiting for Delete Selected.
    /// </summary>
    private ExchangeAccountUi[] _toBeRemoved = [];


    /// <summary>
    /// Menu defaults are awaited before LoadData, so the exit URL's user id is available before any
    /// save can happen.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;
        await LoadData();

        await base.OnInitializedAsync();
    }


    /// <summary>
    /// Sends the complete Model as the new membership list rather than a list of changes, so
    /// removals take effect simply by being absent.
    /// </summary>
    private async Task HandleSubmit()
    {
        _isUpdating = true;
        try
        {
            // The spinner is disposed when the try block exits, whether the save succeeded or
            // threw.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            await Controller.SaveOrganizationUserMemberOf(new SaveOrganizationUserMemberOfRequest
            {
                AccountId = AccountId,
                Accounts = Model.ToArray(),
                Options = _options,
                OrgItemId = OrgItemId
            });

            await JsHelper.ToastSuccess(Js,
                LocalizationHelper.Localize<MemberOf>(this, "Success.ORGANIZATION_UPDATE_USER_SETTINGS"));

            // Navigation happens only for the Save and Exit button; plain Save stays on the page.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                // If the menu defaults are null, the interpolation yields an empty user id value.
                string userUrl =
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users,
                        packageId: PackageId,
                        orgItemId: OrgItemId,
                        queryParams: new QueryParams { { QueryParam.UserId, $"{_menuDefaults?.UserId}" } });
                NavigationManager.NavigateTo(userUrl, replace: false, forceLoad: false);
            }

            // Reloading replaces Model with the server's view of the saved memberships and
            // rebuilds the dropdown from it.
            await LoadData();
            _table?.Reload(reloadFromZero: true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e,
                LocalizationHelper.Localize<MemberOf>(this, "Error.ORGANIZATION_UPDATE_USER_SETTINGS"));
        }
        finally
        {
            // Resetting in finally clears the button loading state even when the save failed.
            _isUpdating = false;
        }
    }


    /// <summary>
    /// Returns a Task so it can be passed directly as the Add button's async click callback.
    /// </summary>
    private Task AddSelection()
    {
        // A missing selection, or a name no longer found in _allAccounts, leaves everything
        // unchanged.
        if (_selectedAccountName == null) return Task.CompletedTask;
        var item = _allAccounts.FirstOrDefault(a => a.AccountName == _selectedAccountName);
        if (item == null) return Task.CompletedTask;
        // Union appends the item only if Model does not already hold an equal one under
        // ExchangeAccountUi's default equality.
        Model = [.. Model.Union([item])];
        // Clearing the selection resets the dropdown and disables Add, and UpdateAvailableItems
        // then drops the added account from the options.
        _selectedAccountName = null;
        UpdateAvailableItems();
        _table?.Reload(reloadFromZero: true);
        return Task.CompletedTask;
    }


    private void OnTableSelectionChanged(ExchangeAccountUi[] selectedItems) => _toBeRemoved = selectedItems;


    private void RemoveSelection()
    {
        // Rows are matched with ExchangeAccountUiComparer, so ticked rows are removed even if they
        // are not the same instances as those in Model.
        Model = [.. Model.Where(x => !_toBeRemoved.Contains(x, new ExchangeAccountUiComparer()))];
        _toBeRemoved = [];
        UpdateAvailableItems();
        _table?.Reload(reloadFromZero: true);
    }


    /// <summary>
    /// Removes by AccountName. It also drops the row from _toBeRemoved, so a later Delete Selected
    /// does not refer to a row that is gone.
    /// </summary>
    private void RemoveSingle(ExchangeAccountUi item)
    {
        Model = [.. Model.Where(x => x.AccountName != item.AccountName)];
        _toBeRemoved = [.. _toBeRemoved.Where(x => x.AccountName != item.AccountName)];
        UpdateAvailableItems();
        _table?.Reload(reloadFromZero: true);
    }


    /// <summary>
    /// A candidate is hidden if its AccountName is already assigned, or if it has a non-empty
    /// primary email that matches an assigned one. Email comparison ignores case, so a candidate
    /// with a different name but the same address in another case is still hidden.
    /// </summary>
    private void UpdateAvailableItems()
    {
        // A null Model yields empty sets, so every candidate stays available.
        HashSet<string> assignedNames = Model?.Select(x => x.AccountName).ToHashSet()
                                        ?? [];

        HashSet<string> assignedEmails =
            Model?.Where(x => !string.IsNullOrEmpty(x.PrimaryEmailAddress))
                .Select(x => x.PrimaryEmailAddress)
                .ToHashSet(StringComparer.OrdinalIgnoreCase)
            ?? [];

        // Only these five types ever appear in the dropdown, in this order. Candidates of any
        // other type, such as DefaultSecurityGroup, are never offered even though the table can
        // label them.
        ExchangeAccountType[] displayOrder =
        [
            ExchangeAccountType.SecurityGroup,
            ExchangeAccountType.DistributionList,
            ExchangeAccountType.OnlineDistributionList,
            ExchangeAccountType.Microsoft365Group,
            ExchangeAccountType.MailEnabledSecurityGroup,
        ];

        Dictionary<ExchangeAccountType, ExchangeAccountUi[]> accountsByType =
            _allAccounts
                .Where(a => !assignedNames.Contains(a.AccountName) &&
                            (string.IsNullOrEmpty(a.PrimaryEmailAddress) ||
                             !assignedEmails.Contains(a.PrimaryEmailAddress)))
                .GroupBy(a => a.AccountType)
                .ToDictionary(g => g.Key, g => g.ToArray());

        List<DropdownSelectorGroup<string>> groups = [];
        foreach (var type in displayOrder)
        {
            // Types with no remaining candidates produce no empty group header.
            if (!accountsByType.TryGetValue(type, out var accountsOfType) || accountsOfType.Length == 0)
                continue;

            string groupHeader = GetGroupHeader(type);
            // Items are sorted by display name, falling back to AccountName, with culture-aware
            // case-insensitive ordering. Each item's value is the AccountName that AddSelection
            // looks up.
            var items = accountsOfType
                .OrderBy(a => a.DisplayName ?? a.AccountName, StringComparer.CurrentCultureIgnoreCase)
                .Select(a => new DropdownSelectorItem<string>(
                    a.AccountName,
                    FormatItemLabel(a)))
                .ToArray();

            groups.Add(new DropdownSelectorGroup<string>(groupHeader, items));
        }

        _availableGroups = groups.ToArray();
    }


    /// <summary>
    /// Localized dropdown group headers; any other type falls back to its enum name.
    /// </summary>
    private string GetGroupHeader(ExchangeAccountType type) => type switch
    {
        ExchangeAccountType.SecurityGroup =>
            LocalizationHelper.Localize<MemberOf>(this, "GroupType_SecurityGroup"),
        ExchangeAccountType.DistributionList =>
            LocalizationHelper.Localize<MemberOf>(this, "GroupType_DistributionList"),
        ExchangeAccountType.OnlineDistributionList =>
            LocalizationHelper.Localize<MemberOf>(this, "GroupType_OnlineDistributionList"),
        ExchangeAccountType.Microsoft365Group =>
            LocalizationHelper.Localize<MemberOf>(this, "GroupType_Microsoft365Group"),
        ExchangeAccountType.MailEnabledSecurityGroup =>
            LocalizationHelper.Localize<MemberOf>(this, "GroupType_MailEnabledSecurityGroup"),
        _ => type.ToString()
    };


    /// <summary>
    /// Localized type labels for the table column; unlike GetGroupHeader it also covers
    /// DefaultSecurityGroup.
    /// </summary>
    private string FormatAccountType(ExchangeAccountType type) => type switch
    {
        ExchangeAccountType.SecurityGroup =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_SecurityGroup"),
        ExchangeAccountType.DefaultSecurityGroup =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_DefaultSecurityGroup"),
        ExchangeAccountType.DistributionList =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_DistributionList"),
        ExchangeAccountType.OnlineDistributionList =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_OnlineDistributionList"),
        ExchangeAccountType.Microsoft365Group =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_Microsoft365Group"),
        ExchangeAccountType.MailEnabledSecurityGroup =>
            LocalizationHelper.Localize<MemberOf>(this, "AccountType_MailEnabledSecurityGroup"),
        _ => type.ToString()
    };


    /// <summary>
    /// For example, display name Sales with an email gives "Sales (that email)", while Sales
    /// without an email gives just "Sales". When both names are null the label is empty.
    /// </summary>
    private static string FormatItemLabel(ExchangeAccountUi a)
    {
        string displayName = a.DisplayName ?? a.AccountName ?? string.Empty;
        return string.IsNullOrEmpty(a.PrimaryEmailAddress)
            ? displayName
            : displayName + " (" + a.PrimaryEmailAddress + ")";
    }


    /// <summary>
    /// The two controller calls run in sequence. A failure in either one leaves Model as it was, or
    /// sets it to empty if it was still null. If only the second call fails, Model holds the new
    /// memberships while _allAccounts and the dropdown keep their previous contents.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            var response = await Controller.GetOrganizationUserMemberOf(OrgItemId, AccountId, PackageId);
            _options = response.Options;
            Model = [.. response.Accounts];
            // Depends on the options from the first response, so the two calls cannot run in
            // parallel.
            var accounts = await Controller.GetAccounts(OrgItemId, _options);
            _allAccounts = [.. accounts];
            UpdateAvailableItems();
        }
        catch (Exception e)
        {
            Model ??= [];
            await ErrorHelper.ToastError(Js, e,
                LocalizationHelper.Localize<MemberOf>(this, "Error.ORGANIZATION_GET_USER_SETTINGS"));
        }
    }


    /// <summary>
    /// Blazor diffs the tree using these fixed sequence numbers. Each number must stay constant for
    /// its position in the source and increase in source order, or updates may be applied to the
    /// wrong nodes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<PageContainerExt>(3);
            layoutBuilder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            // The spinner shows only until the first load sets Model.
            layoutBuilder.AddComponentParameter(5, "ShowSpinner", Model == null);
            layoutBuilder.AddComponentParameter(6, "ContainerClass", "");
            layoutBuilder.AddAttribute(7, "ChildContent", (RenderFragment)BuildPageContent);
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }


    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UserTabs>(8);
        builder.AddComponentParameter(9, "AccountId", AccountId);
        builder.AddComponentParameter(10, "PackageId", PackageId);
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(12, "SelectedTabType", UserTabType.MemberOf);
        builder.CloseComponent();

        // The tabs still render while loading; the editor and form are skipped until Model exists.
        if (Model == null)
        {
            builder.OpenComponent<Spinner>(13);
            builder.AddComponentParameter(14, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "rds-collections-container");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "rds-collections-form");

        builder.OpenComponent<DropdownSelector<string>>(21);
        builder.AddComponentParameter(22, "Groups", (IReadOnlyList<DropdownSelectorGroup<string>>)_availableGroups);
        builder.AddComponentParameter(23, "DefaultLabel", LocalizationHelper.Localize<MemberOf>(this, "Placeholder_Select"));
        builder.AddComponentParameter(24, "ShowSearch", true);
        builder.AddComponentParameter(25, "Class", "styled-as-input");
        builder.AddComponentParameter(26, "SelectedValue", _selectedAccountName);
        // The callback writes the picked value back, which enables the Add button on the next
        // render.
        builder.AddComponentParameter(27, "SelectedValueChanged",
            EventCallback.Factory.Create<string>(this, value => _selectedAccountName = value));
        builder.CloseComponent();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "rds-add-btn-wrapper");
        builder.OpenComponent<Button>(32);
        builder.AddComponentParameter(33, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(34, "Type", ButtonType.Button);
        builder.AddComponentParameter(35, "Disabled", _selectedAccountName == null);
        builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, AddSelection));
        builder.AddComponentParameter(37, "IconClass", "brilalin-plus");
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(buttonBuilder =>
            buttonBuilder.AddContent(39, LocalizationHelper.Localize<MemberOf>(this, "Button_Add"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        // The delete row and the table render only when Model has entries, so an empty list shows
        // just the picker and the submit buttons.
        if (Model.Any())
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "rds-delete-selected-row");
            builder.OpenElement(43, "button");
            builder.AddAttribute(44, "type", "button");
            builder.AddAttribute(45, "class", "rds-action-link");
            // Stays disabled until at least one table row is ticked.
            builder.AddAttribute(46, "disabled", !_toBeRemoved.Any());
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveSelection));
            builder.AddMarkupContent(49, "<i class=\"brilalin-trash\"></i> ");
            builder.AddContent(50, LocalizationHelper.Localize<MemberOf>(this, "Button_DeleteSelected"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<ExchangeAccountUi>>(51);
            // The delegate reads Model each time it is called, so a Reload shows the latest edits
            // without passing new parameters.
            builder.AddComponentParameter(52, "Data", (Func<Task<ExchangeAccountUi[]>>)(() => Task.FromResult(Model.ToArray())));
            builder.AddComponentParameter(53, "ShowColumnVisibility", false);
            builder.AddComponentParameter(54, "ShowInPanel", false);
            builder.AddComponentParameter(55, "ShowPager", false);
            builder.AddComponentParameter(56, "ShowPageSize", false);
            builder.AddComponentParameter(57, "Selectable", true);
            builder.AddComponentParameter(58, "OnSelectedChanged",
                EventCallback.Factory.Create<ExchangeAccountUi[]>(this, OnTableSelectionChanged));
            builder.AddAttribute(59, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(81, value => _table = (SimpleTable<ExchangeAccountUi>)value);
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(82);
        builder.AddComponentParameter(83, "Model", Model);
        builder.AddComponentParameter(84, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        builder.AddAttribute(85, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<SubmitButtonsPanel>(86);
            formBuilder.AddComponentParameter(87, "ShowSaveButton", true);
            formBuilder.AddComponentParameter(88, "ShowSaveAndExitButton", true);
            // The && short-circuits on _isUpdating, so _buttonsPanel is not read on the first
            // render, before its reference has been captured.
            formBuilder.AddComponentParameter(89, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
            formBuilder.AddComponentParameter(90, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
            formBuilder.AddComponentReferenceCapture(91, value => _buttonsPanel = (SubmitButtonsPanel)value);
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }


    /// <summary>
    /// Builds four columns: display name, email, localized type, and a per-row delete button.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(60);
        builder.AddComponentParameter(61, "For", (Expression<Func<ExchangeAccountUi, object>>)(x => x.DisplayName));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(63);
        builder.AddComponentParameter(64, "For", (Expression<Func<ExchangeAccountUi, object>>)(x => x.PrimaryEmailAddress));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(66);
        builder.AddComponentParameter(67, "Property", "AccountType");
        // The cell shows the localized label instead of the raw enum value.
        builder.AddComponentParameter(68, "Template", (RenderFragment<ExchangeAccountUi>)(context => cellBuilder =>
            cellBuilder.AddContent(69, FormatAccountType(context.AccountType))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(71);
        // The empty Property gives the action column no bound data property.
        builder.AddComponentParameter(72, "Property", "");
        builder.AddComponentParameter(73, "Template", (RenderFragment<ExchangeAccountUi>)(context => cellBuilder =>
        {
            cellBuilder.OpenElement(74, "button");
            cellBuilder.AddAttribute(75, "type", "button");
            cellBuilder.AddAttribute(76, "class", "rds-delete-btn");
            cellBuilder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSingle(context)));
            // Stops the click from bubbling to enclosing elements such as the table row, so
            // deleting does not also trigger the row's own click handling.
            cellBuilder.AddEventStopPropagationAttribute(78, "onclick", true);
            cellBuilder.AddMarkupContent(80, "<i class=\"brilalin-trash\"></i>");
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
