/*
 * Reports each page view of the client app to Google Analytics with the page path, a title and the
 * current user's id. The component subscribes to NavigationManager.LocationChanged when
 * initialised and removes the handler in Dispose. It tracks the page once after the first render,
 * and then again on every location change. Titles come from the Control list, loaded once into
 * _controls on the first tracked view.
 */
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client;

public class NavigationTracker : ComponentBase, IDisposable
{
    private Control[]? _controls;

    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    [Inject]
    private GoogleAnalyticsService AnalyticsService { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        Navigation.LocationChanged += OnLocationChanged;
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await TrackCurrentPageAsync();
        }
    }

    private async void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        await TrackCurrentPageAsync();
    }

    private async Task TrackCurrentPageAsync()
    {
        var relativePath = Navigation.ToBaseRelativePath(Navigation.Uri);
        // The ??= leaves _controls untouched after the first load, so later views reuse the same
        // array.
        await Task.Run(() => _controls ??= Control.Controls);
        var user = await AuthStateProvider.GetCurrentUser();
        await AnalyticsService.TrackPageView(relativePath, GetPageTitle(Navigation.Uri), user?.UserId);
    }

    private string GetPageTitle(string path)
    {
        try
        {
            var uri = new Uri(path);
            if (string.IsNullOrWhiteSpace(uri.AbsolutePath) || uri.AbsolutePath == "/")
            {
                return Control.Home_Index.Title;
            }
            if (_controls != null)
            {
                foreach (var control in _controls)
                {
                    // Leading slashes are dropped from both sides and case is ignored, so an
                    // AbsolutePath of "/Users/List" matches a BlazorUrl of "users/list".
                    if (string.Equals(uri.AbsolutePath.TrimStart('/'), control.BlazorUrl.TrimStart('/'), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return control.Title;
                    }
                }
            }
            return "Not found page title";
        }
        catch
        {
            return "Error when find page title";
        }
    }

    public void Dispose()
    {
        Navigation.LocationChanged -= OnLocationChanged;
    }
}
