/*
 * Base for contact edit tabs: it binds the organization, package and contact ids from the query
 * string, then runs the overridable InitializeAsync while IsLoading is true, turning any exception
 * into an error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts.Tabs;

public class EditContactBase : ComponentBase
{
    [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "id")] public int ContactId { get; set; }

    [CascadingParameter] public BackgroundActions BackgroundActions  { get; set; }
    
    [Inject] public IExchangeServerContactsController Controller { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    
    protected bool IsLoading { get; set; }

    protected EditContactBase()
    {
    }

    protected override async Task OnInitializedAsync()
    {
        // IsLoading is cleared after both success and a caught failure; if InitializeAsync throws,
        // base initialization is skipped.
        IsLoading = true;
        try
        {
            await InitializeAsync();
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        IsLoading = false;
    }

    /// <summary>
    /// Hook for loading data; here it completes at once.
    /// </summary>
    protected virtual async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }
}
