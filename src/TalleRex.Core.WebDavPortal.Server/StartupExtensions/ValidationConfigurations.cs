/*
 * Registers validators through AddValidators, plus a scoped IFluentValidatorFactory implemented by
 * FluentValidatorFactory.
 */
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Validators.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions;

public static class ValidationConfigurations
{
    public static void AddCynedexValidation(
        this IServiceCollection services)
    {
        services.AddValidators();
        services.AddScoped<IFluentValidatorFactory, FluentValidatorFactory>();
    }   
}
