using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

/// <summary>
/// Sends the user to the login page, with the current address as returnUrl, as soon as it is
/// rendered (as the WebDavPortal client's RedirectToLogin does).
/// </summary>
public class RedirectToLogin : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; } = default!;

    protected override void OnInitialized()
    {
        NavigationManagerHelper.GoToLogin(Navigation);
    }
}
