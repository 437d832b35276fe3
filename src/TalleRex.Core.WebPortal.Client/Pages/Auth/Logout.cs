/*
 * Logs the user out as soon as the page initializes and then reloads the login page. While that
 * runs, the page shows a centered spinner with a localized "LoggingOut" label.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.CompilerServices;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Auth
{
    [Layout(typeof(LoginLayout))]
    [Route("/auth/logout")]
    public class Logout : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private AuthStateProvider Auth { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "col-xl-6 ml-auto mr-auto d-flex align-items-center");
            // Subtracting a fixed 300px from the viewport height keeps the spinner vertically
            // centered within the space left by the layout.
            __builder.AddAttribute(2, "style", "height: calc(100vh - 300px)");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "fs-xl text-white text-center col-xl-12");
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(5);
            // The label text is looked up under the "LoggingOut" key for this page type.
            __builder.AddComponentParameter(6, "CustomLabel", (object)RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Auth.Logout>(this, "LoggingOut", (string)null)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        protected override async Task OnInitializedAsync()
        {
            // Logout is awaited first so the session is ended before the login page is requested.
            await this.Auth.Logout();
            // forceLoad true reloads the whole client app, so no in-memory state from the old
            // session carries over to the login page.
            Navigation.NavigateTo(UrlInfoAddressHelper.Login, true);
        }
    }
}
