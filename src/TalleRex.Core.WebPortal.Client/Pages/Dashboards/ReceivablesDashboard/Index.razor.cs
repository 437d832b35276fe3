/*
 * Restricts a Blazor page to administrators and lets it open a past-due invoices modal for a
 * chosen user. On initialization it reads the current user. Any other role gets a localized error
 * toast, is logged out, and is redirected to the login page. OpenModal passes its arguments
 * unchanged to the modal component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.ReceivablesDashboard.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.ReceivablesDashboard;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/dashboards/receivables-dashboard/index")]
public partial class Index
{
    [Inject] private NavigationManager NavManager { get; set; }
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IEcommerceController EcommerceController { get; set; }
    [Inject] private AuthStateProvider Auth { get; set; } = null!;

    private PastDueInvoicesModal _modal;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        var user = await Auth.GetCurrentUser();
        // Any role other than Administrator, including an unset one, takes the rejection path.
        // Administrators fall through with no further work.
        if (user.Role != UserRoleUi.Administrator)
        {
            await JsHelper.ToastError(Js, Loc["UnauthorizedAccess"]);
            await Auth.Logout();
            await Task.Delay(100);
            // forceLoad is false, so the redirect stays inside the client app. replace is false,
            // so the page stays in browser history.
            NavManager.NavigateTo(UrlInfoAddressHelper.Login, false, false);
        }
    }

    /// <summary>
    /// Calling this before _modal holds a component reference throws.
    /// </summary>
    private async Task OpenModal(int userId, string userName, int daysPastDue)
    {
        await _modal.Open(userId, userName, daysPastDue);
    }
}
