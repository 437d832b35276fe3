/*
 * Configures MVC controllers and views: data-annotation validation is removed, a JSON model binder
 * is tried first, exception and validation filters are added, and serialization uses
 * Newtonsoft.Json.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.MvcWebApi;
using TalleRex.Core.WebDavPortal.Server.Filters;
using Newtonsoft.Json;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions;

public static class ControllersWithViewsConfigurations
{
    public static void AddCynedexControllersWithViews(
        this IServiceCollection services)
    {
        services.AddControllersWithViews(settings =>
        {
            // First throws if no validator provider's type name contains DataAnnotations, which
            // stops startup.
            settings.ModelValidatorProviders.Remove(
                settings.ModelValidatorProviders.First(o =>
                    o.GetType().Name.Contains("DataAnnotations", System.StringComparison.InvariantCultureIgnoreCase)));

            // Index 0 makes this binder provider the first one asked. It receives a snapshot of
            // the existing providers taken before the insertion.
            settings.ModelBinderProviders.Insert(
                0, new PostJsonModelBinderProvider(settings.ModelBinderProviders.ToArray()));

            settings.Filters.Add(new ApiExceptionActionFilter());
            settings.Filters.Add<TalleRex.Core.WebDavPortal.Server.Filters.ApiValidationFilter>();
        }).AddNewtonsoftJson(option =>
        {
            // Inserted at the front so the DataTable converter takes precedence over other
            // converters. Reference loops are skipped during serialization rather than causing an
            // error.
            option.SerializerSettings.Converters.Insert(0, new DataTableJsonConverter());
            option.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        });
    }
}
