using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class NavigationManagerExtensions
{
    /// <summary>
    /// Navigates to <paramref name="uri"/>, resolved against the current page's address when
    /// <paramref name="relativeHref"/> is true, else against the app's base URI (so "admin/users"
    /// stays under the base path when the app is hosted under a sub-path).
    /// </summary>
    public static void NavigateTo(this NavigationManager nav, string uri, bool relativeHref, bool forceLoad = false)
    {
        var target = relativeHref ? new Uri(new Uri(nav.Uri), uri) : nav.ToAbsoluteUri(uri);
        nav.NavigateTo(target.ToString(), forceLoad);
    }
}
