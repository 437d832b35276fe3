/*
 * Code-behind for the authorized page that lists one subscription's transactions. On
 * initialization it copies the route parameters into the filter, loads the current user and the
 * subscription, and shows the menu only for a subscription that has not been canceled. It then
 * turns three permission checks into flags, and InitializeActionButtons reads those flags to build
 * the button list, so the checks must come first. The buttons go to the offline payment, adjust
 * and refund pages, detail links carry the transaction id together with the subscription id, and
 * RedirectToList goes back to the parent subscription or to the subscriptions list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared;
using RAT = TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi;
using PR = TalleRex.Base.Access.PeerPerm;
using CM = TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ECR = TalleRex.Core.WebPortal.Controllers.Ecommerce.IEcommerceController;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Components.FormControls;
using FB = TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Client.Services;
using AuthHelper = TalleRex.Core.WebPortal.Client.Helpers.AuthHelper;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]

public partial class Transactions
{
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public int RecordId { get; set; }   
    [Parameter]
    public int ParentId { get; set; }
    [Inject]
    protected ECR EcommerceController { get; set; }
    [Inject]
    public NavigationManager NavigationManager { get; set; }
    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// The field is readonly but its contents change: OnInitializedAsync sets UserId and
    /// SubscriptionId from the parameters, and RecordId is used as the subscription id.
    /// </summary>
    readonly TransactionsFilter _filter = new();

    bool _isMenuVisible;
    bool _isAdjustButtonVisible;
    bool _isRefundButtonVisible;
    bool _isPaymentButtonVisible;
    List<ActionButton> _actionButtons = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _filter.UserId = UserId;
        _filter.SubscriptionId = RecordId;

        var loggedUser = await AuthStateProvider.GetCurrentUser();
        var item = await EcommerceController.GetEcSubscription(UserId, RecordId);
        // Any cancellation date hides the menu, whatever that date is.
        _isMenuVisible = !item.CanceledAt.HasValue;

        // HasFlag tests bits, so a permission value that combines Allow with other bits still
        // shows the button.
        _isAdjustButtonVisible = AuthHelper.GetPermission(loggedUser, PR.EcommerceSubscriptionsAdjust).HasFlag(RAT.Allow);
        _isRefundButtonVisible = AuthHelper.GetPermission(loggedUser, PR.EcommerceSubscriptionsRefund).HasFlag(RAT.Allow);
        _isPaymentButtonVisible = AuthHelper.GetPermission(loggedUser, PR.EcommerceSubscriptionsOfflinePayment).HasFlag(RAT.Allow);

        // The buttons are built once, here, from the flags above, so changing a flag later does
        // not change the buttons unless this method runs again.
        InitializeActionButtons();
    }

    private void ManageSubscription(CM control)
    {
        // The control argument picks the target page. The subscription id and parent id are passed
        // along so that page knows which subscription it acts on.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(control, UserId
            , queryParams: new Consts.QueryParams {
                { Consts.QueryParam.Ecommerce_All_RecordId, RecordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { Consts.QueryParam.Ecommerce_All_ParentId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            }));
    }

    /// <summary>
    /// The transaction id becomes the record id, and the subscription and parent ids go along with
    /// it so the details page can load its caption and navigate back to this list.
    /// </summary>
    private string GetTransactionDetailsUrl(string transactionId)
    {
        return UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.Ecommerce_SubscriptionsTransactionDetails, UserId
            , queryParams: new Consts.QueryParams
            {
                { Consts.QueryParam.Ecommerce_All_RecordId, transactionId },
                { Consts.QueryParam.Ecommerce_All_SubscriptionId, RecordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { Consts.QueryParam.Ecommerce_All_ParentId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            });
    }

    private void InitializeActionButtons()
    {
        // Each call starts a new list, so calling it again does not duplicate buttons. With no
        // permissions the list stays empty.
        _actionButtons = new List<ActionButton>();

        if (_isPaymentButtonVisible)
        {
            _actionButtons.Add(new()
            {
                Text = LocalizationHelper.Localize<Transactions>(this, "MakePayment"),
                OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(CM.Ecommerce_SubscriptionsOfflinePayment)),
                Style = FB.ButtonStyle.Secondary,
            });
        }

        if (_isAdjustButtonVisible)
        {
            _actionButtons.Add(new()
            {
                Text = LocalizationHelper.Localize<Transactions>(this, "AdjustBalance"),
                OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(CM.Ecommerce_SubscriptionsAdjust)),
                Style = FB.ButtonStyle.Secondary,
            });
        }

        if (_isRefundButtonVisible)
        {
            _actionButtons.Add(new()
            {              
                Text = LocalizationHelper.Localize<Transactions>(this, "Refund"),
                OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(CM.Ecommerce_SubscriptionsRefund)),
                Style = FB.ButtonStyle.Secondary,               
            });
        }
    }

    private void RedirectToList()
    {
        // A positive ParentId opens the parent subscription's edit page on the add-ons tab. Zero
        // or a negative value goes to the top-level subscriptions list.
        if(ParentId > 0)
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.Ecommerce_SubscriptionsEdit, UserId
                , queryParams: new Consts.QueryParams
                {
                    { Consts.QueryParam.Ecommerce_All_RecordId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { Consts.QueryParam.Tab, ((int)SubscriptionViewTab.AddOns).ToString() }
                }));
        }
        else
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.Ecommerce_Subscriptions, UserId));
        }
    }
}
