using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.Helpers;

/// <summary>
/// Helpers for redirecting to login while keeping the current page as return url.
/// </summary>
public static class NavigationManagerHelper
{
    /// <summary>
    /// Redirects the user to the login page with a return url to the current location.
    /// @return Whether the redirect occurred.
    /// </summary>
    public static bool GoToLogin(this NavigationManager nav)
    {
        var returnUrl = nav.RelativeUrl();
        // Avoids a redirect loop that would nest returnUrl inside returnUrl.
        if (returnUrl?.StartsWith("/auth/login") == true)
        {
            //Already navigating to the login page, this is probably an expected Unauthorized response occurred on page load.
            return false;
        }

        var returnPath = string.IsNullOrEmpty(returnUrl)
            ? ""
            : "?returnUrl=" + Uri.EscapeDataString(returnUrl);

        // Relative path, so the base href is applied to it; the return url is escaped so its own
        // query survives.
        nav.NavigateTo("auth/login" + returnPath);
        return true;
    }

    /// <summary>
    /// Gets the original relative URL for the current page.
    /// </summary>
    /// <param name="nav">The nav.</param>
    /// <returns>The original relative URL for the current page.</returns>
    public static string RelativeUrl(this NavigationManager nav)
    {
        var relativeUrl = nav.ToBaseRelativePath(nav.Uri);
        // ToBaseRelativePath returns a path without the leading slash; one is added to match the
        // absolute route constants in Urls.
        if (!relativeUrl.StartsWith("/"))
        {
            relativeUrl = "/" + relativeUrl;
        }

        return relativeUrl;
    }
}
