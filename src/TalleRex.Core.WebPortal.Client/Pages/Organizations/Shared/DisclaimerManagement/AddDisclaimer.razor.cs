/*
 * Blazor code-behind for a page that creates an Exchange disclaimer for an organization item and
 * then returns to the previous view. OnInitializedAsync seeds an empty disclaimer model tied to
 * OrgItemId. SubmitDisclaimer sends that model through the controller inside
 * BackgroundActions.RunActionAsync with localized start and success messages. Only if that call
 * completes does RedirectBack build the return URL from Control, UserId, PackageId and OrgItemId.
 * A failure is shown as a toast through ErrorHelper and the user stays on the form.
 */
using System;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

public partial class AddDisclaimer : ComponentBase
{
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public Control Control { get; set; }
    [Parameter] public bool ExchangeOnline { get; set; }
    
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IExchangeServerMailboxController Controller { get; set; }
    
    private bool _isLoading;
    private bool _isUpdating;
    
    /// <summary>
    /// The form edits this model, and its ItemId is set to OrgItemId at initialization so that a
    /// submit targets the same item.
    /// </summary>
    private ExchangeDisclaimerUi _model;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        _model = new ExchangeDisclaimerUi
        {
            ItemId = OrgItemId
        };
        
        await base.OnInitializedAsync();

        _isLoading = false;
    }

    private async Task SubmitDisclaimer()
    {
        _isUpdating = true;
        
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
                {
                    // The null fallback still sends a model carrying OrgItemId if a submit happens
                    // before initialization has created one, and ExchangeOnline is forwarded
                    // unchanged.
                    await Controller.CreateDisclaimer(OrgItemId,_model ?? new ExchangeDisclaimerUi{ItemId = OrgItemId}, ExchangeOnline);
                },
                LocalizationHelper.Localize(this, "Init.AddDisclaimer"),
                LocalizationHelper.Localize(this, "Success.AddDisclaimer"));
            
            // This runs only when RunActionAsync finishes without throwing, so a failed create
            // never navigates away.
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
         
        // This is reached on both paths because the catch does not rethrow, so the updating flag
        // always clears.
        _isUpdating = false;
    }

    private void RedirectBack()
    {
        var url = UrlInfo.BuildUrl(Control, UserId, PackageId, OrgItemId, null);
        NavigationManager.NavigateTo(url);
    }
}
