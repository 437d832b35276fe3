/*
 * Registers string localization in a service collection. It adds a singleton
 * GenericResourceManagerStringLocalizerFactory as the IStringLocalizerFactory, and maps the open
 * generic IStringLocalizer<T> to a transient StringLocalizer<T>. Both public overloads reject a
 * null collection, and the second also rejects a null setup action. The second overload then
 * registers the same services and binds the action to GenericLocalizationOptions.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System;

namespace TalleRex.Core.WebPortal.Shared.Services.Localizer
{
    public static class GenericLocalizationServiceCollectionExtensions
    {
        public static IServiceCollection AddGenericLocalization(this IServiceCollection services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            // Adds the options infrastructure that the localization services resolve their options
            // through; in the other overload, Configure adds it.
            services.AddOptions();
            AddLocalizationServices(services);

            return services;
        }

        public static IServiceCollection AddGenericLocalization(this IServiceCollection services, Action<GenericLocalizationOptions> setupAction)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            if (setupAction == null)
            {
                throw new ArgumentNullException(nameof(setupAction));
            }

            AddLocalizationServices(services, setupAction);

            return services;
        }

        internal static void AddLocalizationServices(IServiceCollection services)
        {
            // TryAdd keeps any factory or localizer registered earlier, so repeated calls add
            // nothing and replace nothing.
            services.TryAddSingleton<IStringLocalizerFactory, GenericResourceManagerStringLocalizerFactory>();
            services.TryAddTransient(typeof(IStringLocalizer<>), typeof(StringLocalizer<>));
        }

        internal static void AddLocalizationServices(
            IServiceCollection services,
            Action<GenericLocalizationOptions> setupAction)
        {
            AddLocalizationServices(services);
            services.Configure(setupAction);
        }
    }
}
