/*
 * Sets FluentValidation's global options and registers this assembly's validators and validation
 * services as scoped services. The global options are a custom language manager, a display name
 * resolver backed by embedded resources, and a selector factory built on
 * CompositeValidatorSelector. After the memory cache is added, each non-generic class whose direct
 * base is AbstractValidator<T> is registered, followed by each IValidationService implementer.
 */
using System.Reflection;
using System.Resources;
using FluentValidation;
using FluentValidation.Internal;
using TalleRex.Core.WebPortal.Validators.Localization;
using TalleRex.Core.WebPortal.Validators.Shared;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebPortal.Validators.DependencyInjection;

public static class ValidatorsDiHelper
{
    public static IServiceCollection AddValidators(this IServiceCollection services)
    {
        ValidatorOptions.Global.LanguageManager = new CustomLanguageManager();
        ValidatorOptions.Global.DisplayNameResolver = (type, member, _) =>
        {
            // A null member gives no display name. Otherwise the member name is looked up in the
            // type's resources, and the member name itself is used when the resources or the key
            // are missing.
            return member == null ? null : CreateResourceManager(type)?.GetString(member.Name) ?? member.Name;
        };
        ValidatorOptions.Global.ValidatorSelectors.CompositeValidatorSelectorFactory = selectors =>
        {
            return new CompositeValidatorSelector(selectors);
        };
        services.AddMemoryCache();

        var entityTypes = typeof(ValidatorsDiHelper).Assembly
            .GetTypes()
            .Where(x => x.IsGenericType == false && x.BaseType?.IsGenericType == true &&
                        x.BaseType.GetGenericTypeDefinition() == typeof(AbstractValidator<>));

        foreach (var entityType in entityTypes)
        {
            // Property validators are registered only as their concrete type. Other validators are
            // also exposed as IValidator<T>, with T taken from the base class, so a class deriving
            // from AbstractValidator<Order> answers requests for IValidator<Order>.
            if (entityType.BaseType != null && typeof(IPropertyValidator).IsAssignableFrom(entityType) == false)
            {
                services.AddScoped(typeof(IValidator<>).MakeGenericType(entityType.BaseType.GenericTypeArguments[0]),
                    entityType);
            }

            services.AddScoped(entityType);
        }

        // Register validation services
        var validationServices = typeof(ValidatorsDiHelper).Assembly.GetTypes()
            .Where(x => typeof(IValidationService).IsAssignableFrom(x));

        foreach (var validationService in validationServices)
        {
            if (validationService.BaseType != null)
            {
                // Interfaces have no base type and are skipped
                services.AddScoped(validationService);
            }
        }

        return services;
    }

    private static ResourceManager? CreateResourceManager(Type type)
    {
        // For type Ns.FooValidator, the embedded resource must be named
        // "Ns.FooValidator.resources". Without it, null is returned rather than a ResourceManager
        // with nothing to read.
        var resourceName = type.FullName + ".resources";
        return type.Assembly.GetManifestResourceNames().Contains(resourceName)
            ? new ResourceManager(type.FullName, type.Assembly)
            : null;
    }
}
