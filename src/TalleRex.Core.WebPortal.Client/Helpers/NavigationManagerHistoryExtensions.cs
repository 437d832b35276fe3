using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Helpers;

/// <summary>
/// The pages' NavigateTo(uri, addToHistory:, forceLoad:); a class of its own because
/// NavigationManagerExtensions already holds a NavigateTo with the same parameter types.
/// </summary>
public static class NavigationManagerHistoryExtensions
{
    /// <summary>
    /// Navigates to <paramref name="uri"/>; with <paramref name="addToHistory"/> false the new
    /// address replaces the current entry of the browser history instead of adding one.
    /// </summary>
    public static void NavigateTo(this NavigationManager nav, string uri, bool addToHistory, bool forceLoad)
    {
        nav.NavigateTo(uri, forceLoad, replace: !addToHistory);
    }
}
