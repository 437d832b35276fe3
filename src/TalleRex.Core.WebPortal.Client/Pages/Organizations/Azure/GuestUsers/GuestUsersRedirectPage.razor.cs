/*
 * Loads an HTML redirect page for the organization item named by the orgItemId query parameter,
 * sanitizes it and keeps it for rendering under an empty layout. Failures show as an error toast
 * instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

[Layout(typeof(Client.Shared.EmptyLayout))]
[Route("/guest-user-redirect-page")]
public partial class GuestUsersRedirectPage : ComponentBase
{
    /// <summary>
    /// Stays empty until fetched content arrives, and stays empty if the fetch fails.
    /// </summary>
    private string _redirectPageContent = "";
    
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private IAzureGuestUsersController GuestUsersController { get; set; } = default!;
    /// <summary>
    /// With no query value this stays 0, which is still sent to the controller.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var htmlSanitizer = new DefaultHtmlSanitizer();
            var redirectPageData = await GuestUsersController.GetGuestUsersRedirectPage(OrgItemId);
            // Only the sanitizer's output is kept, never the raw response.
            _redirectPageContent = htmlSanitizer.Sanitize(redirectPageData);
        }
        catch (Exception ex)
        {
            // Errors do not propagate, so base initialization below still runs.
            await ErrorHelper.ToastError(JS, ex);
        }
        
        await base.OnInitializedAsync();
    }
}
