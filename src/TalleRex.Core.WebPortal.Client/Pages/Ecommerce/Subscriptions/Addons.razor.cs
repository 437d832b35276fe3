/*
 * Lists a user's subscription add-ons under one record, filtered by active or cancelled status,
 * and links to cancel, buy and back pages. On initialization it checks whether the user is an
 * ecommerce customer, and whether the signed-in user's permission on ecommerce subscriptions
 * includes Delete, which governs cancelling. GetData reads the selected status each time rows are
 * fetched, so changing the filter stores the new status and then reloads the table. Each
 * navigation URL carries UserId, and the cancel and buy links pass RecordId as the parent.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Addons
{
    #region Parameters

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public int RecordId { get; set; }
    
    /// <summary>
    /// Only used by RedirectToList: a value above zero sends the user back to that parent's edit
    /// page instead of the plain subscriptions list.
    /// </summary>
    [Parameter]
    public int ParentId { get; set; }

    #endregion

    #region Fields

    private SimpleTable<SubscriptionRow> _table;

    /// <summary>
    /// Defaults to Active, so the first load asks for non-cancelled rows.
    /// </summary>
    private SubscriptionStatus _selectedStatus = SubscriptionStatus.Active;

    private bool _isEcommerceCustomer;

    /// <summary>
    /// True only when the current user's subscription permission carries the Delete flag.
    /// </summary>
    private bool _isCancelAllowed;

    #endregion

    #region Dependency Injection

    [Inject] protected IEcommerceController? EcommerceController { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    [Inject] public Client.Services.AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject] protected IJSRuntime Js { get; set; }

    #endregion

    #region On initialized

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Needs the controller to be injected, because the null-forgiving operator leaves no
        // fallback.
        _isEcommerceCustomer = await EcommerceController!.IsEcommerceCustomer(UserId);
        var currentUser = await AuthStateProvider.GetCurrentUser();
        _isCancelAllowed = 
            AuthHelper.GetPermission(currentUser, PeerPerm.EcommerceSubscriptions).HasFlag(RoleAccessTypeUi.Delete);
    }

    #endregion

    #region Grid and Filters Data

    private async Task<SubscriptionRow[]> GetData()
    {
        // The status collapses to one flag: only Cancelled requests cancelled rows, and every
        // other status sends false.
        return await EcommerceController!
            .GetSubscriptionsDataSource(UserId, RecordId, _selectedStatus == SubscriptionStatus.Cancelled);
    }

    private async Task SubscriptionStatusChanged(SubscriptionStatus? status)
    {
        // A cleared selection leaves both the stored filter and the table unchanged.
        if (status is null)
        {
            return;
        }

        _selectedStatus = status.Value;
        await _table?.Reload(true);
    }
    #endregion

    #region Buttons

    private async Task Cancel(int id)
    {
        // Returns without navigating if the user declines the localized confirmation.
        if (!await JsHelper.Confirm(Js, this.Localize("CancelConfirmation")))
        {
            return;
        }
        
        // The row id becomes the record to cancel and the page's RecordId becomes its parent,
        // formatted invariantly so a value such as 1234 never picks up culture-specific group
        // separators.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCancel, UserId, queryParams: new QueryParams
            {
                [QueryParam.Ecommerce_All_RecordId] = id.ToString(CultureInfo.InvariantCulture),
                [QueryParam.Ecommerce_All_ParentId] = RecordId.ToString(CultureInfo.InvariantCulture)
            }));
    }

    private void AddAddons()
    {
        // Sends only the parent, because the buy page receives no record id.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, UserId, queryParams: new QueryParams
            {
                [QueryParam.Ecommerce_All_ParentId] = RecordId.ToString(CultureInfo.InvariantCulture)
            }));
    }

    #endregion

    #region Redirections

    private void RedirectToList()
    {
        if (ParentId > 0)
        {
            // The Tab parameter is the integer value of the AddOns tab, so the parent's edit page
            // opens on its add-ons view.
            NavigationManager.NavigateTo(
                UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams
                {
                    [QueryParam.Ecommerce_All_RecordId] = ParentId.ToString(CultureInfo.InvariantCulture),
                    [QueryParam.Tab] = ((int)SubscriptionViewTab.AddOns).ToString()
                }));
        }
        else
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId));
        }
    }

    #endregion
}
