/*
 * Serves an OAuth-style login page. It renders the shared Login component in OAuth mode, and after
 * a successful login it asks the automation auth controller for a redirect address. That address
 * is built from the client_id, redirect_uri and state query values, and the page then does a
 * full-page navigation to it. Any failure is shown as a five-second error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;
using Radzen;
using System;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.CompilerServices;
using Radzen.Blazor;

namespace TalleRex.Core.WebPortal.Client.Pages.Auth
{
    [Layout(typeof(LoginLayout))]
    [Route("/automation-auth/login")]
    public class AutomationAuthLogin : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        // The Login component draws the form itself; this page only switches it into OAuth mode
        // and supplies the success callback.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Auth.Login>(0);
        __builder.AddComponentParameter(1, "IsOAuthLogin", (object)RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(2, "OnLoginSuccess", (object)RuntimeHelpers.TypeCheck<EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnOAuthLoginSuccess)));
        __builder.CloseComponent();
        }
        [Inject] IJSRuntime Js { get; set; }
        [Inject] private HttpClient Http { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        
        /// <summary>
        /// Query-string values are bound by name on each navigation and stay null when the key is
        /// absent.
        /// </summary>
        [SupplyParameterFromQuery(Name = "client_id")]
        [Parameter] public string ClientId { get; set; }
        [SupplyParameterFromQuery(Name = "redirect_uri")]
        [Parameter] public string RedirectUri { get; set; }
        [SupplyParameterFromQuery(Name = "scope")]
        [Parameter] public string Scope { get; set; }
        [SupplyParameterFromQuery(Name = "state")]
        [Parameter] public string State { get; set; }
        
        [Inject] private IAutomationAuthController OAuthController
        {
            get;
            set;
        }
        
        /// <summary>
        /// Redirects to the caller's address with an authorization code after a successful login
        /// </summary>
        private async Task OnOAuthLoginSuccess()
        {
            try
            {
                // The query values are passed unchanged, and the controller returns the complete
                // address to navigate to.
                var getCode=await OAuthController.CreateRedirectUri(ClientId, RedirectUri, State);
                // forceLoad true makes the browser load the address as a new page instead of
                // routing inside the client app.
                Navigation.NavigateTo(getCode, true);
            }
            catch (Exception e)
            {
                // Any exception, including one from the controller, leaves the user on this page
                // with an error toast shown for 5000 ms.
                await Js.ToastError(e, null, 5000);
            }
        }
    }
}
