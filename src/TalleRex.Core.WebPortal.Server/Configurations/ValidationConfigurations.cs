/*
 * Registers the validators through AddValidators, then one FluentValidatorFactory singleton behind
 * IFluentValidatorFactory.
 */
using TalleRex.Core.WebPortal.Validators.DependencyInjection;

namespace TalleRex.Core.WebPortal.Server.Configurations
{
    public static class ValidationConfigurations
    {
        public static void AddCynedexValidation(this IServiceCollection services)
        {
            services.AddValidators();
            services.AddSingleton<IFluentValidatorFactory, FluentValidatorFactory>();
        }
    }
}
