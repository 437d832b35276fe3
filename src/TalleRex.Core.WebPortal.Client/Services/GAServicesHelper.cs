/*
 * Registers the Google Analytics service and the navigation tracker as singletons through an
 * IServiceCollection extension.
 */
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebPortal.Client.Services;

public static class GAServicesHelper
{
    public static void AddGoogleAnalytics(this IServiceCollection services)
    {
        services.AddSingleton<GoogleAnalyticsService>();
        services.AddSingleton<NavigationTracker>();
    }
}
