/*
 * Authorized-only root route that renders nothing itself and, on initialization, redirects to the
 * home page URL from the shared constants.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages
{
    [Authorize]
    [Route("/")]
    public class Index : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }
        
        
        protected override void OnInitialized()
        {
            Navigation.NavigateTo(Control.Home_Index.BlazorUrl);
        }
    }
}
