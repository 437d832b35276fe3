/*
 * Sends Google Analytics events by calling the page's global gtag function through JS interop.
 * TrackPageView wraps this as a page_view event with path, title and user id.
 */
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Services;

public class GoogleAnalyticsService
{
    private readonly IJSRuntime _jsRuntime;

    public GoogleAnalyticsService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task TrackPageView(string path, string title, int? userId)
    {
        await TrackEvent("page_view", new
        {
            page_path = path,
            page_title = title,
            user_id = userId
        });
    }

    private async Task TrackEvent(string eventName, object? eventData = null)
    {
        // gtag must exist on the page; otherwise the interop call throws a JSException.
        await _jsRuntime.InvokeVoidAsync("gtag", "event", eventName, eventData);
    }
}
