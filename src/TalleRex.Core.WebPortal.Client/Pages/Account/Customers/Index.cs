/*
 * A routed Blazor page that lists customers in a table, with dropdown filters for status and role.
 * Startup first fetches the current user: a customer gets an error toast and is sent home, and
 * anyone else has the child-customer setting loaded before the table is allowed to render. The
 * table sits inside an Authorize component that requires read access. It pulls rows through
 * GetCustomersAll using the userId query value and that setting, and keeps only the rows that
 * DataFilter accepts. Picking a dropdown value updates RoleId or StatusId and reloads the table
 * through the reference captured during rendering.
 */
#nullable enable
using System.Linq.Expressions;
using TalleRex.Base.Access;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Customers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/customers/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Comes from the userId query value and is 0 when that value is absent. It is read at each
    /// data fetch and when the create URL is built.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// A null value means rows of every role are kept. The role dropdown overwrites it, so after a
    /// change it no longer matches the URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "roleId")]
    public int? RoleId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "statusId")]
    public int? StatusId { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; } = null!;

    [Inject]
    private ITalleRexAccountProfilePoliciesController AccountProfileController { get; set; } = null!;

    [Inject]
    private IUsersController CustomersController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<UserStatusUi> LocUserStatus { get; set; } = null!;

    [Inject]
    private IStringLocalizer<UserRoleUi> LocUserRole { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    /// <summary>
    /// Set by the component reference capture in BuildTable, so it stays null until the table has
    /// rendered. The dropdowns that call Reload through it are built in the actions bar handed to
    /// that same table.
    /// </summary>
    private ISimpleTable _table = null!;
    private ISimpleTable Table => _table;
    /// <summary>
    /// Read once during initialization and then passed to every data fetch.
    /// </summary>
    private bool _includeChildCustomers;
    /// <summary>
    /// Stays true on the customer redirect path, so that user never sees a table rendered.
    /// </summary>
    private bool _isInitializing = true;

    /// <summary>
    /// Being expression-bodied, the list and its localized labels are rebuilt on each access. The
    /// first item's null value is the "no status filter" choice.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<UserStatusUi?>> StatusesForFilter =>
    [
        new DropdownSelectorItem<UserStatusUi?>(null, Loc["DefaultStatus"]),
        new DropdownSelectorItem<UserStatusUi?>(UserStatusUi.Activate, LocUserStatus[UserStatusUi.Activate.ToString()]),
        new DropdownSelectorItem<UserStatusUi?>(UserStatusUi.Deactivate, LocUserStatus[UserStatusUi.Deactivate.ToString()]),
        new DropdownSelectorItem<UserStatusUi?>(UserStatusUi.NewUser, LocUserStatus[UserStatusUi.NewUser.ToString()]),
        new DropdownSelectorItem<UserStatusUi?>(UserStatusUi.Pending, LocUserStatus[UserStatusUi.Pending.ToString()])
    ];

    private IReadOnlyList<DropdownSelectorItem<UserRoleUi?>> RolesForFilter =>
    [
        new DropdownSelectorItem<UserRoleUi?>(null, Loc["DefaultRole"]),
        new DropdownSelectorItem<UserRoleUi?>(UserRoleUi.Customer, LocUserRole[UserRoleUi.Customer.ToString()]),
        new DropdownSelectorItem<UserRoleUi?>(UserRoleUi.SuperUser, LocUserRole[UserRoleUi.SuperUser.ToString()])
    ];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "customers-page");
        builder.OpenComponent<Authorize>(2);
        builder.AddComponentParameter(3, "Control", Control.UserCustomers_Index);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The RoleAccessTypeUi argument is ignored: any access level that the Authorize component
        // lets through gets the same table.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => BuildTable));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildTable(RenderTreeBuilder builder)
    {
        // Blazor can render before OnInitializedAsync finishes awaiting. Without this guard, the
        // table could fetch rows while _includeChildCustomers still holds its default false.
        if (_isInitializing)
            return;

        builder.OpenComponent<SimpleTable<UserTableRow>>(0);
        builder.AddComponentParameter(1, "Title", (string)Loc["Title"]);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.UserCustomers_Index.Icon));
        // A delegate is passed rather than data, so UserId and the flag are read whenever the
        // table calls it.
        builder.AddComponentParameter(3, "Data", (Func<Task<UserTableRow[]>>)(() => CustomersController.GetCustomersAll(UserId, _includeChildCustomers)));
        builder.AddComponentParameter(4, "DataFilter", (Func<UserTableRow, bool>)DataFilter);
        builder.AddComponentParameter(5, "DefaultOrderByAsc", (Expression<Func<UserTableRow, object>>)(x => x.UserName));
        builder.AddAttribute(6, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(7, "ActionsBar", (RenderFragment)BuildActionsBar);
        // Keeps the rendered table instance so that the filter handlers can call Reload on it.
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<UserTableRow>)value);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The user name cell links to Home_Index for that row's UserId instead of showing plain
        // text.
        AddColumn(builder, 0, x => x.UserName, null, true, true, context => link =>
        {
            link.OpenElement(0, "a");
            link.AddAttribute(1, "href", BuildViewUrl(context.UserId));
            link.AddContent(2, context.UserName);
            link.CloseElement();
        });
        AddColumn(builder, 1, x => x.FullName, null, true, true);
        AddColumn(builder, 2, x => x.Email, null, true, true);
        AddColumn(builder, 3, x => x.CompanyName, null, true, true);
        // Passing null for searchable leaves the parameter unset. The cell shows the localized
        // text found under the enum value's name.
        AddColumn(builder, 4, x => x.RoleId, null, true, null, context => cell =>
            cell.AddContent(0, (string)LocUserRole[context.RoleId.ToString()]));
        // The owner column is hidden, since Visible is false, but it is still searchable and
        // sortable.
        AddColumn(builder, 5, x => x.OwnerUsername, false, true, true);
        AddColumn(builder, 6, x => x.PackagesNumber, null, true, null);
        AddColumn(builder, 7, x => x.StatusId, null, true, null, context => cell =>
            cell.AddContent(0, (string)LocUserStatus[context.StatusId.ToString()]));
    }

    /// <summary>
    /// OpenRegion with the caller's sequence gives each column its own sequence scope, which lets
    /// the inner numbers 0 to 5 repeat across calls. A null visible or searchable leaves that
    /// parameter out, so SimpleColumn keeps its own default.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<UserTableRow, object>> field,
        bool? visible, bool sortable, bool? searchable, RenderFragment<UserTableRow>? template = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<UserTableRow>>(0);
        builder.AddComponentParameter(1, "Field", field);
        if (visible.HasValue)
            builder.AddComponentParameter(2, "Visible", visible.Value);
        builder.AddComponentParameter(3, "Sortable", sortable);
        if (searchable.HasValue)
            builder.AddComponentParameter(4, "Searchable", searchable.Value);
        if (template != null)
            builder.AddAttribute(5, "ChildContent", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "customers-primary-actions");

        builder.OpenComponent<Button>(2);
        builder.AddComponentParameter(3, "Class", "customers-create-button");
        builder.AddComponentParameter(4, "IconClass", "fas fa-plus");
        builder.AddComponentParameter(5, "Style", ButtonStyle.Primary);
        // The create link is built for the page's UserId, with the remaining URL parts null.
        builder.AddComponentParameter(6, "NavigateUrl", UrlInfo.BuildUrl(Control.UserCustomers_Create, UserId, null, null, null));
        builder.AddComponentParameter(7, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["CreateCustomer"])));
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<UserStatusUi?>>(9);
        builder.AddComponentParameter(10, "Class", "customers-filter");
        builder.AddComponentParameter(11, "Items", StatusesForFilter);
        // The int filter is cast to the enum, so a query value of 1 selects the item whose enum
        // value is 1.
        builder.AddComponentParameter(12, "SelectedValue", (UserStatusUi?)StatusId);
        builder.AddComponentParameter(13, "SelectedValueChanged", EventCallback.Factory.Create<UserStatusUi?>(this, OnStatusChanged));
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<UserRoleUi?>>(14);
        builder.AddComponentParameter(15, "Class", "customers-filter");
        builder.AddComponentParameter(16, "Items", RolesForFilter);
        builder.AddComponentParameter(17, "SelectedValue", (UserRoleUi?)RoleId);
        builder.AddComponentParameter(18, "SelectedValueChanged", EventCallback.Factory.Create<UserRoleUi?>(this, OnRoleChanged));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Every row link goes to the home page address built for that user's id.
    /// </summary>
    private static string BuildViewUrl(int id) =>
        UrlInfo.BuildUrl(Control.Home_Index, id, null, null, null);

    /// <summary>
    /// Both filters must hold. For example, with RoleId 2 and StatusId null, a row with role 2
    /// passes and a row with role 3 fails. With both null, every row passes.
    /// </summary>
    private bool DataFilter(UserTableRow item)
    {
        if (RoleId.HasValue && (int)item.RoleId != RoleId.Value)
            return false;

        if (StatusId.HasValue)
            return (int)item.StatusId == StatusId.Value;

        return true;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var authUser = await Auth.GetCurrentUser();
        // A customer is refused here. Returning early leaves _isInitializing true, so the table
        // stays unrendered while the navigation happens.
        if (authUser.Role == UserRoleUi.Customer)
        {
            await JsHelper.ToastError(Js, Loc["UnauthorizedAccess"], null, 5000);
            NavManager.NavigateTo(UrlInfoAddressHelper.Home);
            return;
        }

        // Only reached for non-customers. Clearing the flag afterwards lets the next render build
        // the table with the loaded setting.
        _includeChildCustomers = await AccountProfileController.IsListChildCustomersInParentCustomerLists();
        _isInitializing = false;
    }

    private async Task OnStatusChanged(UserStatusUi? val)
    {
        // Choosing the null item clears the status filter. The table is then asked to reload so
        // that DataFilter sees the new value.
        StatusId = val is null ? null : (int)val;
        await Table.Reload(true);
    }

    private async Task OnRoleChanged(UserRoleUi? val)
    {
        // Works the same way as the status handler, but for the role filter.
        RoleId = val is null ? null : (int)val;
        await Table.Reload(true);
    }
}
