/*
 * Registers the services this client needs into an IServiceCollection through one extension method
 * and returns the same collection for chaining.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.EnterpriseServer.Models;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Defer;
using TalleRex.Base.BaseProxy.Helpers;


namespace TalleRex.EnterpriseServer.ClientBuiltin.DependencyInjection
{

    public static class Extensions
    {
        public static IServiceCollection AddEsClient(this IServiceCollection services)
        {
            // A static flag, so setting it affects the whole process rather than only this
            // container.
            SecurityContext.IsWebDav = true;


            services.AddDeferResolution();

            services.AddScoped<SecurityContext>();


            services.RegisterEsServices();


            // A singleton given as a ready instance is shared by every scope.
            services.AddSingleton(new ApiEnviromentHelper());


            services.AddScoped<Scheduler>();

            services.AddSingleton(new AppSettings());
		
			
            services.AddScoped<IMigrationManager, MigrationManager>();

            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();



            // This is a plain prefix match, so it also catches nested types and any namespace or
            // type name that merely begins with "es" after the dot.
            foreach (var cls in typeof(Extensions).Assembly.GetTypes().Where(x => x.FullName.StartsWith("TalleRex.EnterpriseServer.ClientBuiltin.es")))
            {
                services.AddScoped(cls);
            }
             

            return services;
        }
    }
}
