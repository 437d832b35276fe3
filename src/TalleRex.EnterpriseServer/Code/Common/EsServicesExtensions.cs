using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.EnterpriseServer.Code.Common
{
    public static class EsServicesExtensions
    {
        /// <summary>
        /// Registers the implementations of the Enterprise Server services (the I*Controller
        /// interfaces of TalleRex.EnterpriseServer.Code.*) that the es* facades take.
        /// </summary>
        public static IServiceCollection RegisterEsServices(this IServiceCollection services)
        {
            // No service of TalleRex.EnterpriseServer.Code.* has an implementation yet: each is
            // added here, as scoped, when it is written. The data providers are classes of their own.
            services.AddScoped<TalleRex.EnterpriseServer.Code.Data.DomainRegistrarDataProvider>();
            return services;
        }
    }
}
