using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Shared.Services.Localizer;

namespace TalleRex.Core.WebDavPortal.Shared.Services.Localizer;

/// <summary>
/// The WebDavPortal's name for the WebPortal's AddGenericLocalization: registers the generic
/// resource-manager localizer factory with the options set up by the caller.
/// </summary>
public static class GenericLocalizationServiceCollectionExtensions
{
    public static IServiceCollection AddGenericLocalization(this IServiceCollection services, Action<GenericLocalizationOptions> setupAction) =>
        WebPortal.Shared.Services.Localizer.GenericLocalizationServiceCollectionExtensions.AddGenericLocalization(services, setupAction);
}
