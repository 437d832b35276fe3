/*
 * Drives a subscriptions tab for the user picked by SelectedUserId. On start it sets two flags:
 * whether the signed-in user may cancel, and whether adding plans is blocked. Subscription rows
 * come from the ecommerce controller, filtered by _selectedStatus. When the status choice changes,
 * the table reloads with the new filter. Cancelling asks for confirmation before moving to the
 * cancel page; buying and the PDF statement link are built from SelectedUserId.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

public partial class SubscriptionsTab
{
    [Inject] protected IEcommerceController EcommerceController { get; set; }
    [Inject] public AuthStateProvider AuthStateProvider { get; set; }
    [Inject] IUsersController UsersController { get; set; } = null!;
    [CascadingParameter] public ViewMode ViewMode { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }

    [Parameter, EditorRequired] public AuthUser User { get; set; }
    [Parameter, EditorRequired] public int SelectedUserId { get; set; }

    /// <summary>
    /// Stays null until set; status changes reload it only once it exists.
    /// </summary>
    private SimpleTable<SubscriptionRow> _table;

    private SubscriptionStatus _selectedStatus;
    private bool _isCancelAllowed;
    private bool _isAddPlansForbidden;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // A Reseller or Administrator viewing their own account returns here, so both flags keep
        // their default false.
        if (User != null && User.HasRole(new[] { "Reseller", "Administrator" }) && User.UserId == SelectedUserId) return;

        //Checks what permissions the user has
        if (User != null)
        {
            // Cancelling needs the Edit flag on the subscriptions permission.
            _isCancelAllowed = User.GetPermission(PeerPerm.ECommerce_Subscriptions).HasFlag(RoleAccessTypeUi.Edit);
        }

        //Checks if the selected user can buy another plan
        var isSubscriptionsEmpty = (await GetData()).Length == 0;
        // Only when no rows come back, under the status set at this point, is buying blocked for a
        // user who is not an ecommerce customer.
        if (isSubscriptionsEmpty) _isAddPlansForbidden = !await EcommerceController.IsEcommerceCustomer(SelectedUserId);
    }

    private async Task Cancel(int id)
    {
        // Navigation happens only if the user confirms; the record id is written in invariant
        // culture.
        var isConfirmed = await JsHelper.Confirm(Js, LocalizationHelper.Localize<SubscriptionsTab>(this, "CancelConfirmation"));

        //Directs to the Cancel plan page
        if (isConfirmed) NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCancel, SelectedUserId,
            queryParams: new QueryParams { { QueryParam.Ecommerce_All_RecordId, id.ToString(System.Globalization.CultureInfo.InvariantCulture) } }));
    }

    /// <summary>
    /// The third argument is true only when All is selected; the second is always null.
    /// </summary>
    private async Task<SubscriptionRow[]> GetData()
    {
        //Gets all subscriptions or only active ones
        return await EcommerceController.GetSubscriptionsDataSource(SelectedUserId, null, _selectedStatus == SubscriptionStatus.All);
    }

    private void OpenAddPlan() =>
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, SelectedUserId));

    private async Task SubscriptionStatusChanged(SubscriptionStatus? status)
    {
        if (!status.HasValue) return;

        _selectedStatus = status.Value;

        // The status is stored before the reload, so GetData uses the new filter.
        if (_table != null) await _table.Reload(true);
    }

    private string GetStatementUrl(int subscriptionId) =>
        $"/api/AccountStatementPdf?subscriptionId={subscriptionId}&userId={SelectedUserId}";
}
