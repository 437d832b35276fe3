/*
 * Code-behind for the authorized subscription transaction details page, which takes user,
 * subscription, parent and transaction ids from the query string. On initialization it asks the
 * ecommerce controller for a caption of the subscription, and GetTitle appends that caption to the
 * page headings. RedirectToList returns to the subscription's transactions list and carries the
 * subscription and parent ids so that list can reload the same subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ECR = TalleRex.Core.WebPortal.Controllers.Ecommerce.IEcommerceController;
using CM = TalleRex.Core.WebPortal.Shared.Consts.Control;
using QPR = TalleRex.Core.WebPortal.Shared.Consts.QueryParam;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using FB = TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
[Route("/account/ecommerce/subscriptions/transaction/details")]

public partial class TransactionDetails
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "subscriptionId")]
    public int SubscriptionId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "parentId")]
    public int ParentId { get; set; }
    /// <summary>
    /// Unlike the other ids this one stays a string, so the transaction id is used exactly as it
    /// arrived in the query.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public string RecordId { get; set; }
    [Inject]
    public NavigationManager NavigationManager { get; set; }
    [Inject]
    protected ECR EcommerceController { get; set; }

    private string _caption;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Until this call finishes _caption is null, so any render before then gets the bare
        // control name from GetTitle.
        _caption = await EcommerceController.GetEcSubscriptionCaption(UserId, SubscriptionId);
    }

    private void RedirectToList()
    {       
        // The list page gets SubscriptionId as its record id. Invariant culture keeps the digits
        // free of culture-specific formatting in the URL.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.Ecommerce_SubscriptionsTransactions, UserId
            , queryParams: new Consts.QueryParams
                 {
                      { Consts.QueryParam.Ecommerce_All_RecordId, SubscriptionId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                      { Consts.QueryParam.Ecommerce_All_ParentId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                  }));
    }

    private string GetTitle(string controlName)
    {
        // For example, "Details" with caption "Gold" gives "Details - Gold", while a null or empty
        // caption gives just "Details".
        if(!string.IsNullOrEmpty(_caption))
        {
            return $"{controlName} - {_caption}";
        }
        return controlName;
    }
}
