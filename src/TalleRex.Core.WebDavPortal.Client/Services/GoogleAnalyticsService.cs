/*
 * Sends page views to the page's gtag function through JS interop. TrackPageView first sets
 * page_location with a "set" call, then sends a page_view event carrying path, location, title and
 * user id. AddGoogleAnalytics registers this service and NavigationTracker as singletons.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebDavPortal.Client.Services
{
    public class GoogleAnalyticsService
    {
        private readonly IJSRuntime _jsRuntime;

        public GoogleAnalyticsService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task TrackPageView(string path, string location, string title, string userId)
        {
            // Awaited before the event, so the location is set before page_view is sent.
            await _jsRuntime.InvokeVoidAsync("gtag", "set", new { page_location = location });
            await TrackEvent("page_view", new { page_path = path, page_location = location, page_title = title, user_id = userId });
        }

        private async Task TrackEvent(string eventName, object? eventData = null)
        {
            await _jsRuntime.InvokeVoidAsync("gtag", "event", eventName, eventData);
        }
    }

    public static class GAServicesHelper
    {
        public static void AddGoogleAnalytics(this IServiceCollection services)
        {
            services.AddSingleton<GoogleAnalyticsService>();
            services.AddSingleton<NavigationTracker>();
        }
    }
}
