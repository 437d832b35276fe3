/*
 * List page for a package's mail forwardings, with the package id taken from the query string.
 * During initialization it asks the auth state provider for the currently signed-in user and keeps
 * the result in LoggedUser.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Forwardings;

[Authorize]
[Route("/mail/forwardings/index")]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;



    [Parameter, SupplyParameterFromQuery(Name = "packageId")] 
    public int PackageId { get; set; }



    /// <summary>
    /// Null until OnInitializedAsync completes, and stays null if GetCurrentUser returns null.
    /// </summary>
    private AuthUser? LoggedUser { get; set; }


    
    protected override async Task OnInitializedAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }
}
