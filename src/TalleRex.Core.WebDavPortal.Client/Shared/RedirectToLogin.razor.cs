/*
 * Sends the user to the login route through NavigationManagerHelper.GoToLogin as soon as the
 * component initializes.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebDavPortal.Client.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class RedirectToLogin : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; }

    protected override void OnInitialized()
    {
        NavigationManagerHelper.GoToLogin(Navigation);
    }
}
