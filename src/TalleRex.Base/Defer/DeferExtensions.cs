using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Base.Defer
{
    public static class DeferExtensions
    {
        /// <summary>
        /// Lets any registered service be taken as <see cref="Defer{T}"/>; the deferred value comes
        /// from the scope of the service that asked for it.
        /// </summary>
        public static IServiceCollection AddDeferResolution(this IServiceCollection services)
        {
            services.AddTransient(typeof(Defer<>));
            return services;
        }
    }
}
