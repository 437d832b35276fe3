/*
 * Navigation helpers: sending the user to login with a return URL, routing through a redirect
 * page, and reading the current path relative to the base URI with a leading slash.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class NavigationManagerHelper
{
    public static bool GoToLogin(this NavigationManager nav)
    {
        var currentUrl = nav.RelativeUrl();

        // Returns false on the login page itself, so login never gets a returnUrl pointing back to
        // login.
        if (currentUrl?.StartsWith("/auth/login") == true)
        {
            return false;
        }

        // E.g. current "/orders?id=5" navigates to "auth/login?returnUrl=%2Forders%3Fid%3D5".
        var returnUrlQuery = string.IsNullOrEmpty(currentUrl) ? "" : "?returnUrl=" + Uri.EscapeDataString(currentUrl);
        nav.NavigateTo($"auth/login{returnUrlQuery}");

        return true;
    }

    public static void RedirectTo(this NavigationManager nav, string url)
        => nav.NavigateTo($"redirect-to?redirectUrl={Uri.EscapeDataString(url)}");

    public static string RelativeUrl(this NavigationManager nav)
    {
        var relativePath = nav.ToBaseRelativePath(nav.Uri);
        // The base-relative path lacks a leading slash, e.g. "orders" becomes "/orders".
        if (!relativePath.StartsWith("/"))
        {
            relativePath = "/" + relativePath;
        }
        return relativePath;
    }
}
